/*
 * Extends a store special offer with segments looked up by the ids in the JSON "segments" array.
 * An id with no matching segment is skipped. The offer is available on a location only when the
 * base check passes and a linked segment is active.
 */
using System.Collections.Generic;
using SimpleJSON;

public class AdvancedStoreSpecialOffer : StoreSpecialOffer
{
	private List<OfferSegment> _segments = new List<OfferSegment>();
	public string currentSegmentOfferID;

	protected override void InitByJSON(JSONNode json)
	{
		base.InitByJSON(json);
		LinkSegments(json["segments"]);
	}

	public override bool IsAvailableOnLocation(SpecialOfferLocation location)
	{
		if (!base.IsAvailableOnLocation(location))
		{
			return false;
		}
		
		// Find returns the first active segment in JSON order. Its id is stored in
		// currentSegmentOfferID as a side effect of the availability check.
		var segment = _segments.Find(x => x.IsActive());

		if (segment != null)
		{
			currentSegmentOfferID = segment.Id;
			return true;
		}

		return false;
	}

	private void LinkSegments(JSONNode json)
	{
		int count = json.Count;
		if (count > 0)
		{
			for (int i = 0; i < json.Count; i++)
			{
				string id = json[i];
				var segment = MonoSingleton<GameController>.Instance.SpecialOffers.GetSegmentById(id);
				if (segment != null)
				{
					_segments.Add(segment);
				}
			}
		}
	}
}
