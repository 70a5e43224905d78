// Stands in for the Unity engine: SystemInfo (this machine's processor count, memory and system; the graphics
// values of a plain device that supports what the code asks about), Handheld (vibration and movies: nothing is
// shown, a movie asked for goes to the log), Input.location (the phone's location service: off until the
// user of the host sets a location, SetLocation, the Player's `location LAT LON`; a started service initializes
// for a frame, then runs with that location; turning it off, TurnOff, fails a service that is on) and
// Network.player (this machine's first IPv4 address, loopback included).
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum NPOTSupport
	{
		None = 0,
		Restricted = 1,
		Full = 2
	}

	public enum DeviceType
	{
		Desktop = 3
	}

	public sealed class SystemInfo
	{
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static int maxTextureSize { get { return 4096; } }
		public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
		public static int supportedRenderTargetCount { get { return 1; } }
		public static bool supports3DTextures { get { return true; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsInstancing { get { return false; } }
		public static bool supportsLocationService { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsRenderToCubemap { get { return true; } }
		public static bool supportsShadows { get { return true; } }
		public static bool supportsSparseTextures { get { return false; } }
		public static int supportsStencil { get { return 1; } }
		public static bool supportsVertexPrograms { get { return true; } }
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2,
		Hidden = 3
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFit = 1,
		AspectFill = 2
	}

	public sealed class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}

		public static void Vibrate() { }
	}

	public enum LocationServiceStatus
	{
		Stopped = 0,
		Initializing = 1,
		Running = 2,
		Failed = 3
	}

	public struct LocationInfo
	{
		public float latitude { get; set; }
		public float longitude { get; set; }
	}

	public sealed class LocationService
	{
		bool enabled;
		LocationInfo location;
		LocationServiceStatus state;
		int startFrame;

		public bool isEnabledByUser { get { return enabled; } }

		public LocationServiceStatus status
		{
			get
			{
				if (state == LocationServiceStatus.Initializing && Time.frameCount > startFrame)
					state = LocationServiceStatus.Running;
				return state;
			}
		}

		public LocationInfo lastData { get { return status == LocationServiceStatus.Running ? location : new LocationInfo(); } }

		public void Start()
		{
			state = enabled ? LocationServiceStatus.Initializing : LocationServiceStatus.Failed;
			startFrame = Time.frameCount;
		}

		public void Stop() { state = LocationServiceStatus.Stopped; }

		/// <summary>The host's user turns the phone's location on at these degrees (or moves it).</summary>
		public void SetLocation(float latitude, float longitude)
		{
			enabled = true;
			location = new LocationInfo { latitude = latitude, longitude = longitude };
		}

		/// <summary>The host's user turns the phone's location off: a service that is on fails.</summary>
		public void TurnOff()
		{
			enabled = false;
			if (state == LocationServiceStatus.Initializing || state == LocationServiceStatus.Running)
				state = LocationServiceStatus.Failed;
		}
	}

	public struct NetworkPlayer
	{
		public string ipAddress
		{
			get
			{
				try
				{
					foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
					{
						if (n.OperationalStatus != OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback) continue;
						foreach (UnicastIPAddressInformation a in n.GetIPProperties().UnicastAddresses)
							if (a.Address.AddressFamily == AddressFamily.InterNetwork) return a.Address.ToString();
					}
				}
				catch (NetworkInformationException) { }
				return "0.0.0.0";
			}
		}
	}

	public class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}
}
