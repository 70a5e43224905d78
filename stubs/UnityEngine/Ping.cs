// Stands in for the Unity engine: Ping, an ICMP echo to an address sent in the background; time is the round trip
// in milliseconds, -1 when no answer came.
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class Ping
	{
		readonly Task<int> m_Task;

		public Ping(string address)
		{
			ip = address;
			m_Task = Send(address);
		}

		static async Task<int> Send(string address)
		{
			try
			{
				using (System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping())
				{
					System.Net.NetworkInformation.PingReply r = await p.SendPingAsync(address, 2000).ConfigureAwait(false);
					return r.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)r.RoundtripTime : -1;
				}
			}
			catch (System.Exception)
			{
				return -1;
			}
		}

		public string ip { get; private set; }
		public bool isDone { get { return m_Task.IsCompleted; } }
		public int time { get { return m_Task.IsCompleted ? m_Task.Result : -1; } }
	}
}
