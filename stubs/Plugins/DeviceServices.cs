// Plain stand-ins for the device and store services behind the game's PluginManager (billing, ads,
// native dialogs, rating, permissions). Nothing is bought, shown or asked: each call is recorded and
// traced. The store answers unpaid and a rewarded ad is not ready, unless a test's own call says
// otherwise (Store.Approve, Ads.rewardReady). The store and a rewarded video answer on a later
// frame, as a device's dialog or video does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Plugins
{
	/// <summary>The billing service: a purchase fails, a restore finds nothing, unless a test approved the product.</summary>
	public static class Store
	{
		static readonly HashSet<string> s_approved = new HashSet<string>();
		static readonly HashSet<string> s_owned = new HashSet<string>();
		public static readonly List<string> Requests = new List<string>();

		/// <summary>For a test only: the store will let this product be bought.</summary>
		public static void Approve(string productId) { s_approved.Add(productId); }
		public static void Reset() { s_approved.Clear(); s_owned.Clear(); Requests.Clear(); }

		public static void Purchase(string productId, Action<string> onSuccess, Action<string> onFailure)
		{
			Requests.Add("purchase " + productId);
			Host.Trace("store: purchase " + productId + " asked");
			PendingAnswer.After("StoreDialog", AnswerSeconds, () =>
			{
				Host.Trace("store: purchase " + productId + (s_approved.Contains(productId) ? " paid" : " unpaid"));
				if (s_approved.Contains(productId)) { s_owned.Add(productId); onSuccess(productId); }
				else onFailure(productId);
			});
		}

		public static void Restore(Action<string[]> onResult)
		{
			Requests.Add("restore");
			Host.Trace("store: restore asked");
			PendingAnswer.After("StoreDialog", AnswerSeconds, () =>
			{
				Host.Trace("store: restore finds " + s_owned.Count);
				onResult(new List<string>(s_owned).ToArray());
			});
		}

		/// <summary>Seconds the store's dialog is up before it answers.</summary>
		const float AnswerSeconds = 1f;
	}

	/// <summary>The ad service: no ad is ready unless a test says so; a ready rewarded video rewards when it has played.</summary>
	public static class Ads
	{
		public static bool rewardReady;
		public static bool ShowRewardVideo(Action<string, int, bool> onReward)
		{
			Host.Trace("ads: rewarded video " + (rewardReady ? "shown" : "not ready"));
			if (!rewardReady) return false;
			PendingAnswer.After("RewardedVideo", VideoSeconds, () =>
			{
				Host.Trace("ads: rewarded video watched");
				onReward("reward", 1, false);
			});
			return true;
		}

		/// <summary>The cross-promotion shown in place of a rewarded video that is not ready: none is shown.</summary>
		public static void ShowCross() { Host.Trace("ads: cross-promotion not shown"); }

		/// <summary>Seconds a rewarded video plays before it rewards.</summary>
		const float VideoSeconds = 3f;
	}

	/// <summary>
	/// An answer that comes when a native dialog or video closes, some seconds of frames after the
	/// call (as the device's answer reaches the game on a later frame); kept across scene loads.
	/// </summary>
	sealed class PendingAnswer : MonoBehaviour
	{
		float m_left;
		Action m_answer;

		internal static void After(string name, float seconds, Action answer)
		{
			var go = new GameObject(name);
			DontDestroyOnLoad(go);
			PendingAnswer p = go.AddComponent<PendingAnswer>();
			p.m_left = seconds;
			p.m_answer = answer;
		}

		void Update()
		{
			m_left -= Time.unscaledDeltaTime;
			if (m_left > 1e-4f || m_answer == null) return;
			Action answer = m_answer;
			m_answer = null;
			Destroy(gameObject);
			answer();
		}
	}

	/// <summary>Native dialogs, the store rating page and runtime permissions: recorded only.</summary>
	public class InternalSDK
	{
		public static readonly List<string> Calls = new List<string>();
		public void rateUs() { Record("rateUs"); }
		public void popAlertDialog(string message) { Record("alert: " + message); }
		internal static void Record(string call) { Calls.Add(call); Host.Trace("sdk: " + call); }
	}

	public class RuntimePermissions
	{
		public void requestRuntimePermissions(int requestCode, long permissions) { InternalSDK.Record("permissions " + permissions); }
	}
}

namespace cross_platform_api_ext
{
	/// <summary>Plain stand-in for the share/video plug-in: records what it was given.</summary>
	public class ShareControllerScript
	{
		public static readonly List<string> Calls = new List<string>();
		void Record(string call) { Calls.Add(call); Host.Trace("share: " + call); }
		public void SetGameObjectNameForShare(string name) { Record("share object " + name); }
		public void SetGameObjectNameForVideo(string name) { Record("video object " + name); }
		public void Avi2Mp4(string aviPath, string mp4Path) { Record("avi2mp4 " + aviPath + " " + mp4Path); }
		public void SaveVideo(string path, string album) { Record("save video " + path + " " + album); }
	}
}
