/*
 * Connects Unity to a Java Google Play proxy object that is created by a lazy singleton and
 * initialized with the current activity. Leaderboard, achievement, sign-in state and cloud-save
 * calls go straight to the proxy. Results of cloud load, sign-in and sign-out come back through
 * static events on TaltetixListener. Each of those methods subscribes a one-shot handler before
 * making the Java call, and that handler removes itself after the first event it receives.
 */
using UnityEngine;
using System;

public sealed class TaltetixGooglePlay{
	private static TaltetixGooglePlay _instance;
	AndroidJavaObject taltetixProxy;

	private TaltetixGooglePlay(){
		TaltetixListener.instance.enabled = true;
		// Creates a Java object instance, so calls here use Call rather than CallStatic.
		taltetixProxy = new AndroidJavaObject("com.taltetix.google.TaltetixGooglePlay");
		
		using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				taltetixProxy.Call("init", activity);
			}
		}
	}

	public static TaltetixGooglePlay Instance{
		get {
			if(_instance==null){
				_instance = new TaltetixGooglePlay();
			}
			return _instance;
		}
	}

	public bool hasAuthorised(){
		return taltetixProxy.Call<bool>("hasAuthorised");
	}
	
	public void showLeaderBoards(string leaderBoardId){
		taltetixProxy.Call("showLeaderBoards", leaderBoardId);
	}
	
	public void showAllLeaderBoards(){
		taltetixProxy.Call("showAllLeaderBoards");
	}
	
	public void showAchievements(){
		taltetixProxy.Call("showAchievements");
	}

	public void submitScore(string leaderboardId, long score){
		taltetixProxy.Call("submitScore", leaderboardId, score);
	}
	
	public void unlockAchievement(string achievementId){
		taltetixProxy.Call("unlockAchievement", achievementId);
	}

	public void saveToCloud(int keyNum, string bytes){
		taltetixProxy.Call("saveToCloud", keyNum, bytes);
	}
	
	/// <summary>
	/// Asyncs the load from cloud.
	/// </summary>
	/// <param name="keyNum">Key number.</param>
	/// <param name="onSuccess">On success.</param>
	/// <param name="onFail">On fail.</param>
	public void loadFromCloud(int keyNum, Action<string> onSuccess, Action<string> onFail=null){

		// The handler is subscribed only when a callback is given; with both callbacks null the
		// load request is still sent.
		if(onSuccess!=null || onFail!=null){
			// Declared as null first so the lambda can refer to itself when unsubscribing.
			Action<bool, string> onResult = null;
			onResult = (success, data) =>{
				// A null payload calls neither callback, but the handler still unsubscribes; for
				// example, (true, null) calls nothing and removes the handler.
				if(data!=null){
					if(success){
						if(onSuccess!=null)
							onSuccess(data);
					}else{
						if(onFail!=null)
							onFail(data);
					}
				}
				TaltetixListener.OnGoogleCloudLoadResultEvent -= onResult;
			};
			// Subscribing before the Java call lets a result raised during that call still reach
			// the handler.
			TaltetixListener.OnGoogleCloudLoadResultEvent += onResult;
		}
		
		taltetixProxy.Call("loadFromCloud", keyNum);
	}

	public void signOut(Action onSuccess, Action<string> onFail=null){
		if(onSuccess!=null || onFail!=null){
			Action<string> onResult = null;
			onResult = (data)=>{
				if(data!=null){
					// Sign-in and sign-out share GoogleAuthResultEvent. The result is matched by
					// prefix: "signedout" calls onSuccess, and "error" calls onFail with the whole
					// string. Any other text, such as "success", calls neither callback but still
					// removes this handler.
					if(data.StartsWith("signedout")){
						if(onSuccess!=null)
							onSuccess();
					}else if(data.StartsWith("error")){
						if(onFail!=null)
							onFail(data);
					}
				}
				TaltetixListener.GoogleAuthResultEvent -= onResult;
			};
			TaltetixListener.GoogleAuthResultEvent += onResult;
		}
		taltetixProxy.Call("signOut");
	}

	public void signIn(Action onSuccess, Action<string> onFail=null){
		if(onSuccess!=null || onFail!=null){
			Action<string> onResult = null;
			onResult = (data)=>{
				if(data!=null){
					// "success" calls onSuccess, and "error" calls onFail with the full text. Any
					// other string, such as "signedout", is ignored but still removes this
					// handler.
					if(data.StartsWith("success")){
						if(onSuccess!=null)
							onSuccess();
					}else if(data.StartsWith("error")){
						if(onFail!=null)
							onFail(data);
					}
				}
				TaltetixListener.GoogleAuthResultEvent -= onResult;
			};
			TaltetixListener.GoogleAuthResultEvent += onResult;
		}
		taltetixProxy.Call("signIn");
	}

}
