/*
 * After the base completion handling, reports a received-reward analytics event when the part
 * belongs to a tournament event and has a reward. The event lists the tournament score first,
 * followed by every reward product whose source is a business source.
 */
using Products;
using Tournaments.Network;

public class TournamentWinPart : TournamentPart {

	public TournamentWinPart() {
	}

    public override void OnSuccessComplete(UserTournamentResponse data) {
        base.OnSuccessComplete(data);

        // This is a direct cast, so an EventItem of another type throws here rather than becoming
        // null.
        var specialEvent = (TournamentEventItem)EventItem;

        if(specialEvent) {
            var reward = GetReward();
            // Without a reward no analytics event is sent, even after a successful completion.
            if(reward == null) return;

            var trackData = new DTOSpecialEvent();
            trackData.TaskId = specialEvent.id;
            trackData.TaskActionId = "ReceivedReward";
            trackData.TypeId = Match3AnalyiticsController.Instance.typeId;
            trackData.LevelVer = Match3AnalyiticsController.Instance.levelVersion;
            trackData.LevelVerDate = Match3AnalyiticsController.Instance.levelDateTime;
            trackData.BundleVer = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
             
            trackData.rewards.Add(new DTOSpecialEvent.SReward() { 
                id = specialEvent.scoreId, 
                amount = Scores 
            });

            // Only products with a business source are reported; other reward products are left
            // out of the event.
            var businessRewards = reward.Products.FindAll(x => x.Source is BusinessSource);
            for (int i = 0; i < businessRewards.Count; i++) {
                var item = businessRewards[i];
                trackData.rewards.Add(new DTOSpecialEvent.SReward() { 
                    id = item.Source.Id, 
                    amount = item.Count 
                });
            }
            AnalyticsController.Instance.Call<ISpecialEventHandler>((x) => x.SpecialEvent(trackData));
        }

    }
}
