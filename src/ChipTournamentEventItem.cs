/// <summary>
/// Chip tournament event item with no members beyond TournamentEventItem's own.
/// </summary>
public class ChipTournamentEventItem : TournamentEventItem { }
