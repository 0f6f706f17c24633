/// <summary>
/// Analytics handler for quest start and quest completion, both with DTOQuest.
/// </summary>
public interface IQuestHandler : IAnalyticsHandler
{
	void QuestComplete (DTOQuest data);
	void QuestStart (DTOQuest data);
}
