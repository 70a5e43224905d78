/*
 * Shows frame rate and server round-trip time on two labels, driven by repeating invoke timers
 * started when the UI opens. The FPS counter component is fetched once on load; a fresh Ping to
 * the current server address is built at open and every 5 seconds, and the ping label polls that
 * Ping every 0.5 seconds.
 */
using UnityEngine;

/// <summary>
/// UI界面
/// </summary>
public class UIDetector : UIController {
	private const float FPS_UPDATE_TIME = 0.2f;
	private const float PING_UPDATE_TIME = 0.5f;

	/// <summary>
	/// FPS显示
	/// </summary>
	public UILabel fpsLab;

	/// <summary>
	/// 延迟显示
	/// </summary>
	public UILabel pingLab;

	private ProfilerUtils.FPSCounter fpscon;
	private Ping ping;

	/// <summary>
	/// 更新FPS
	/// </summary>
	private void UpdateFps() {
		fpsLab.text = fpscon.FPS.ToString();
	}

	private void UpdatePing() {
		if (ping != null) {
			if (!ping.ip.Equals("0.0.0.0")) {
				pingLab.text = ping.isDone ? ping.time.ToString() : string.Empty;
			} else {
				pingLab.text = string.Empty;
			}
		}
	}

	protected override void OnOpenUI(bool callByPrevius, object[] paramList) {
		base.OnOpenUI(callByPrevius, paramList);

		// IsInvoking guards keep a reopened UI from stacking duplicate timers; the first FPS
		// update waits PING_UPDATE_TIME (0.5 s).
		if (!IsInvoking("UpdateFps")) {
			InvokeRepeating("UpdateFps", PING_UPDATE_TIME, FPS_UPDATE_TIME);
		}

		ReNewPing();

		if (!IsInvoking("UpdatePing")) {
			InvokeRepeating("UpdatePing", PING_UPDATE_TIME, PING_UPDATE_TIME);
		}

		if (!IsInvoking("ReNewPing")) {
			InvokeRepeating("ReNewPing", 5f, 5f);
		}
	}

	/// <summary>
	/// 重新构造Ping
	/// </summary>
	private void ReNewPing() {
        if(string.IsNullOrEmpty(ClientSocket.Inst.GetCurrentServerAddress()))
        { return; }
			ping = new Ping(ClientSocket.Inst.GetCurrentServerAddress());
	}

	protected override void OnLoadComplete() {
		fpscon = GetComponent<ProfilerUtils.FPSCounter>();
	}
}
