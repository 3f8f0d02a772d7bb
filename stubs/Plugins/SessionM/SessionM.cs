// Stand-in for the SessionM SDK for Unity (a rewards service, not rebuilt). Its object sits in the Home
// scene, as the SDK's prefab would, and its session reports started when that scene starts. An action
// logged for the first time earns one unclaimed achievement named after it; claimed ones leave the count.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum SessionState { Stopped, Starting, StartedOnline, StartedOffline }

public interface IAchievementData
{
	string GetName();
	int GetMpointValue();
}

public static class SessionMEventListener
{
	public static event Action<SessionState> NotifySessionStateChanged;
#pragma warning disable 67
	// The local service never fails, so it raises no session error.
	public static event Action<int, string> NotifySessionError;
#pragma warning restore 67
	public static event Action<IAchievementData> NotifyUnclaimedAchievementDataUpdated;

	internal static void StateChanged(SessionState state)
	{
		if (NotifySessionStateChanged != null) NotifySessionStateChanged(state);
	}

	internal static void Unclaimed(IAchievementData achievement)
	{
		if (NotifyUnclaimedAchievementDataUpdated != null) NotifyUnclaimedAchievementDataUpdated(achievement);
	}
}

public class SessionM : MonoBehaviour
{
	class Achievement : IAchievementData
	{
		public string name;
		public bool presented;

		public string GetName() { return name; }

		public int GetMpointValue() { return 10; }
	}

	static SessionM instance;

	readonly HashSet<string> logged = new HashSet<string>();
	readonly List<Achievement> unclaimed = new List<Achievement>();
	Achievement presented;

	public static SessionM GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else Destroy(gameObject);
	}

	void Start()
	{
		if (instance == this) SessionMEventListener.StateChanged(SessionState.StartedOnline);
	}

	public void LogAction(string action)
	{
		Debug.Log("SessionM action " + action);
		if (!logged.Add(action)) return;
		var achievement = new Achievement { name = action };
		unclaimed.Add(achievement);
		SessionMEventListener.Unclaimed(achievement);
	}

	public void ShowPortal()
	{
		Debug.Log("SessionM portal");
	}

	public int GetUnclaimedAchievementCount()
	{
		return unclaimed.Count;
	}

	public void NotifyPresented()
	{
		presented = unclaimed.FirstOrDefault(a => !a.presented);
		if (presented != null) presented.presented = true;
	}

	public void NotifyDismissed()
	{
		presented = null;
	}

	public void NotifyClaimed()
	{
		unclaimed.Remove(presented);
		presented = null;
	}
}
