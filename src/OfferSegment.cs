/*
 * Base for player segments that gate offers. The factory creates a depositor or non-depositor
 * segment from the JSON "isDepositor" flag, then initializes it. The base reads only the id, and
 * subclasses add their own bounds. IAPHistory is fetched from storage on each access.
 */
using Assets.Scripts.Core;
using SimpleJSON;

public abstract class OfferSegment
{
	public string Id { get; private set; }

	public abstract bool IsActive();

	public abstract bool IsDepositor { get; }

	protected IAPHistory IAPHistory
	{
		get
		{
			return MonoSingleton<StorageController>.Instance.IAPHistory;
		}
	}

	public static OfferSegment CreateSegmentByJSON(JSONNode json)
	{
		bool asBool = json["isDepositor"].AsBool;
		OfferSegment offerSegment;
		if (asBool)
		{
			offerSegment = new DepositorSegment();
		}
		else
		{
			offerSegment = new NonDepositorSegment();
		}
		// Virtual dispatch runs the subclass InitByJSON, which calls this base first to set Id.
		offerSegment.InitByJSON(json);
		return offerSegment;
	}

	public virtual void InitByJSON(JSONNode json)
	{
		this.Id = (string)json["id"];
	}
}
