/*
 * Stores the level, the chosen game and the given game list; the list reference itself is kept, so
 * later changes to that list show here.
 */
using System.Collections.Generic;

public class DTOMoreGames
{
    public int level;
    public string selectedGame;
    public List<ItemInfo> games;

    public DTOMoreGames(int currentLevel, string game, List<ItemInfo> allGames)
    {
        level = currentLevel;
        selectedGame = game;
        games = allGames;
    }
}
