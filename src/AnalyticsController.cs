/*
 * Sends analytics events to registered handlers, filtered by the handler interface each one
 * implements. Track methods copy their input into DTOs and pass them through Call, which does
 * nothing while Disable is set and otherwise invokes each matching handler via
 * EventHelper.SafeCall. Init keeps the object across scene loads and reads Disable from the
 * analytics settings, and Unity lifecycle callbacks are forwarded to IBaseAnalyticsHandler
 * implementers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class AnalyticsController : MonoSingleton<AnalyticsController>
{
	public bool Disable;

	protected List<IAnalyticsHandler> handlers = new List<IAnalyticsHandler>();

	public void AddHandler(IAnalyticsHandler handler)
	{
		// Duplicate registrations are ignored, so each handler gets an event at most once per
		// Call.
		if (!handlers.Contains(handler))
		{
			handlers.Add(handler);
		}
	}

	public void RemoveHandler(IAnalyticsHandler handler)
	{
		handlers.Remove(handler);
	}

	public void Call<T>(Action<T> action) where T : IAnalyticsHandler
	{
		if (Disable)
			return;
		// Handlers are visited in registration order, and a handler that implements several
		// interfaces is reached by every Call whose T it matches.
		for (var i = 0; i < handlers.Count; i++)
		{
			var baseAnalyticsHandler = handlers[i];
			if (baseAnalyticsHandler is T handler)
			{
				EventHelper.SafeCall(action, handler);
			}
		}
	}

	/// <summary>
	/// An ad event, handed to the ad handlers as their DTOAd.
	/// </summary>
	public void TrackAd(TrackAdData data)
	{
		DTOAd dto = new DTOAd
		{
			target = data.target,
			end = data.end,
			rewardType = data.rewardType,
			rewardCount = data.rewardCount,
			sourceTypeId = data.sourceTypeId,
			isDepositor = data.isDepositor,
			levelId = data.levelId
		};
		Call<IAdsHandler>(x => x.Ad(dto));
	}

	public void TrackCoinsReceived(int coinsReceived, TrackCoinsData data)
	{
		Call<ICoinsHandler>(x => x.CoinsReceived(coinsReceived, data));
	}

	/// <summary>
	/// A completed quest, handed to the quest handlers as their DTOQuest.
	/// </summary>
	public void TrackQuestComplete(TrackQuestData data)
	{
		DTOQuest dto = new DTOQuest
		{
			taskId = data.taskId,
			taskType = data.taskType,
			taskActionId = data.taskActionId,
			currencySpent = data.currencySpent,
			levelId = data.levelId,
			locationUnlocked = data.locationUnlocked,
			currencyBalance = data.currencyBalance
		};
		Call<IQuestHandler>(x => x.QuestComplete(dto));
	}

	/// <summary>
	/// The tournament scores after a level.
	/// </summary>
	public void TrackTournament(TrackTournamentData data)
	{
		Call<ITournamentsHandler>(x => x.TournamentUpdate(data));
	}

	protected override void Init()
	{
		DontDestroyOnLoad(gameObject);
		// Any Disable value set on the component is replaced here by the settings value.
		Disable = ResourceManager.GetAnalyticsSettings().Disable;
	}

	private void Start()
	{
		Call<IBaseAnalyticsHandler>(x => x.OnStart());
	}

	private void Update()
	{
		// This runs every frame.
		Call<IBaseAnalyticsHandler>(x => x.OnUpdate());
	}

	private void OnApplicationPause(bool pause)
	{
		Call<IBaseAnalyticsHandler>(x => x.OnPause(pause));
	}

	private void OnApplicationQuit()
	{
		Call<IBaseAnalyticsHandler>(x => x.OnQuit());
	}
}
