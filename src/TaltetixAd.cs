/*
 * Exposes a Java ad class to Unity on Android, covering full-screen, banner, game-continue and
 * exit ads, a free-coin wall, ad start and stop, lifecycle notifications, and language, country
 * and identifier queries. A lazily created singleton runs Init on first access. Init sets the
 * listener's enabled flag and passes the current Unity activity to InitAdUnity. Each public method
 * then makes one CallStatic to the Java method of the same name, passing its arguments unchanged.
 */
using UnityEngine;
using System;

public sealed class TaltetixAd
{
	/// <summary>
	/// Stays null until Instance is first read, which builds and initializes the single wrapper.
	/// </summary>
	private static TaltetixAd mInstrance = null;
	public static TaltetixAd Instance
	{
		get {
			if (mInstrance == null) {
				mInstrance = new TaltetixAd ();
			}
			return mInstrance;
		}
	}

	private AndroidJavaClass androidClass;

	/// <summary>
	/// Private, so Instance is the only way to create the wrapper, and creating it always runs
	/// Init.
	/// </summary>
	private TaltetixAd ()
	{
		Init();
	}

	private void Init()
	{
		// Set before the Java class is touched, so the listener is enabled before InitAdUnity
		// runs.
		TaltetixListener.instance.enabled = true;
		androidClass = new  AndroidJavaClass("com.androidads.ad.TaltetixAd4Unity");

		// The using blocks dispose the local references to the UnityPlayer class and the activity
		// once InitAdUnity has received the activity.
		using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				androidClass.CallStatic("InitAdUnity",activity);
			}
		}
	}

	/// <summary>
	/// 显示全屏广告
	/// </summary>
	public void ShowFullScreenAd(string adpoint)
	{
		androidClass.CallStatic ("ShowAd", adpoint);
	}

	/// <summary>
	/// 显示banner广告
	/// </summary>
	public void ShowBannerAd(int position)
	{
		androidClass.CallStatic ("ShowBannerAd", (int)position);
	}

	/// <summary>
	/// 关闭banner广告
	/// </summary>
	public void CloseBannerAd()
	{
		androidClass.CallStatic ("CloseBannerAd");
	}
	
	/// <summary>
	/// Destorys the ads.
	
	/// </summary>
	public void DestroyAds()
	{
		androidClass.CallStatic ("DestroyAds");
	}
	
	/// <summary>
	/// Starts the ads.
	
	/// </summary>
	public void StartAds()
	{
		androidClass.CallStatic ("StartAds");
	}

	public void StopAds()
	{
		androidClass.CallStatic ("StopAds");
	}

	/// <summary>
	/// 参数为true时关闭banner广告
	/// </summary>
	public void CloseBannerAd(Boolean closeForever)
	{
		androidClass.CallStatic ("CloseBannerAd",closeForever);
	}
	
	/// <summary>
	/// 显示更多游戏
	/// </summary>
	public void ShowMoreGame()
	{
		androidClass.CallStatic ("ShowMoreGame");
	}
	
	/// <summary>
	/// 显示继续游戏广告
	/// </summary>
	public void ShowTaltetixContinueAds()
	{
		androidClass.CallStatic ("ShowTaltetixContinueAds");
	}
	
	/// <summary>
	/// 显示退出广告
	/// </summary>
	public void ShowTaltetixExitAds()
	{
		androidClass.CallStatic ("ShowTaltetixExitAds");
	}
	
	/// <summary>
	/// 显示地步积分墙
	/// </summary>
	public void ShowFreeCoin()
	{
		androidClass.CallStatic ("ShowFreeCoin");
	}
	
	/// <summary>
	/// Forwards a resume notification; OnPause forwards the matching pause notification.
	/// </summary>
	public void OnResume()
	{
		androidClass.CallStatic ("OnResume");
	}

	public void OnPause()
	{
		androidClass.CallStatic ("OnPause");
	}

	public string GetLangCode()
	{
		string retStr = androidClass.CallStatic<string> ("GetLangCode");
		return retStr;
	}
	
	public string GetCountryCode()
	{
		string retStr = androidClass.CallStatic<string> ("GetCountryCode");
		return retStr;
	}
	
	public string GetUniqueIdentifier()
	{
		string retStr = androidClass.CallStatic<string> ("GetUniqueIdentifier");
		return retStr;
	}
}
