/*
 * Product source that adds points to a champions tournament event found by eventID. CanBeDone,
 * GetArt and GetUI all check that the event exists and is running and active. While it is not, the
 * source shows no art and no UI, and DoAction adds nothing. Scores are credited under sourceId.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Products/Sources/TournamentScoreSource")]
public class TournamentScoreSource : Products.ProductSource, ITrackIfCanBeDone
{
	[SerializeField]
	protected AssetBundleGameObject m_Prefab;

	public string eventID;

	public string sourceId;

	public override void DoAction(int count)
	{
		// The as-cast yields null when the key belongs to a different event type, which counts the
		// same as a missing event.
		ChampionsTournamentEventItem championsTournamentEventItem = MonoSingleton<GameController>.Instance.EventController.GetByKey(this.eventID) as ChampionsTournamentEventItem;
		if (championsTournamentEventItem != null && championsTournamentEventItem.IsRuningAndActive())
		{
			championsTournamentEventItem.AddScores(count, this.sourceId);
		}
	}

	public override bool CanBeDone()
	{
		ChampionsTournamentEventItem championsTournamentEventItem = MonoSingleton<GameController>.Instance.EventController.GetByKey(this.eventID) as ChampionsTournamentEventItem;
		return championsTournamentEventItem != null && championsTournamentEventItem.IsRuningAndActive();
	}

	public override int GetProductBalance()
	{
		// The balance is always 0 because the scores are stored on the event.
		return 0;
	}

	public override GameObject GetArt()
	{
		if (this.CanBeDone())
		{
			return base.GetArt();
		}
		return null;
	}

	public override UIBaseProduct GetUI()
	{
		if (this.CanBeDone())
		{
			GameObject source = this.m_Prefab.GetSource();
			if (source)
			{
				return source.GetComponent<UIBaseProduct>();
			}
		}
		return null;
	}
}
