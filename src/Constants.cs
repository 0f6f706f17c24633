using System.Collections.Generic;
using Match3Engine;
using Match3Engine.Explosions;
using UnityEngine;

/// <summary>
/// Game-wide constants: chapters, languages, PlayerPrefs keys, and the match-3 tables (chip kinds,
/// prefab and effect names, explosion shapes).
/// </summary>
public static class Constants
{
	/// <summary>
	/// Kinds of pieces a level can ask for by number (level data, generators, shooters). The
	/// numbers are the ids the level files use: 0-5 the simple fruits, 8 jam, 10 water, 21-24 the
	/// bombs by radius, 1003 ice mushroom, 1036 heart drop; 100 marks a cell that gets no chip
	/// (-1 in a level file means a random chip).
	/// </summary>
	public enum ChipType
	{
		NoChip = 100,
		Cherry = 0,
		Apple = 1,
		Bilberry = 2,
		Lemon = 3,
		Grape = 4,
		Raspberry = 5,
		Nut = 7,
		Jam = 8,
		Strawberry = 9,
		Water = 10,
		Rainbow = 20,
		Bomb_R0 = 21,
		Bomb_R1 = 22,
		Bomb_R2 = 23,
		Bomb_R3 = 24,
		IceMushroom = 1003,
		IceChestnut = 1004,
		ColoredUmbrella = 1005,
		Hazelnut = 1006,
		ColorBox = 1007,
		DragonRocket = 1008,
		Panther = 1009,
		Kangaroo = 1010,
		Bubble = 1011,
		OneLevelLock = 1012,
		TwoLevelLock = 1013,
		MultiSlotBlock = 1014,
		ColorBottle = 1015,
		BidirectionalDrill = 1016,
		HeartDrop = 1036,
	}

	/// <summary>
	/// Chapter ids in story order; the character bundles are "characters_&lt;chapter&gt;".
	/// </summary>
	public static readonly string[] CHAPTERS = { "chapter1", "chapter2", "chapter3", "chapter4", "chapter5" };

	public static readonly string DEFAULT_CHAPTER = CHAPTERS[0];

	/// <summary>
	/// Languages whose texts need the extra "settings_languages" bundle.
	/// </summary>
	public static readonly LanguageCode[] ADDITIVE_LANGUAGES = { LanguageCode.JA, LanguageCode.KO, LanguageCode.ZH };

	public const string PushDisableKey = "PushDisabled";

	public const int SecondsInHalfDay = 43200;

	private const string KEY_GAME_ID = "GameId";

	private const string KEY_GAME_TOKEN = "GameToken";

	/// <summary>
	/// Prefab names of the simple chips by id; id 10 uses [6] and id 8 uses [7].
	/// </summary>
	public static readonly string[] SimpleChipNames =
	{
		"SimpleChip0", "SimpleChip1", "SimpleChip2", "SimpleChip3", "SimpleChip4", "SimpleChip5", "SimpleChip10", "SimpleChip8"
	};

	/// <summary>
	/// Pool names of the crush effects of the simple chips by id.
	/// </summary>
	public static readonly string[] SimpleChipCrushNames =
	{
		"SimpleChipCrush0", "SimpleChipCrush1", "SimpleChipCrush2", "SimpleChipCrush3", "SimpleChipCrush4", "SimpleChipCrush5"
	};

	/// <summary>
	/// Prefab names of the bombs by radius.
	/// </summary>
	public static readonly string[] BombNames = { "Bomb_R0", "Bomb_R1", "Bomb_R2", "Bomb_R3" };

	/// <summary>
	/// Pool names of the bomb blast effects by radius.
	/// </summary>
	public static readonly string[] BombCrushEffects = { "BombCrush_R0", "BombCrush_R1", "BombCrush_R2", "BombCrush_R3" };

	/// <summary>
	/// Pool names of the scorch marks the bombs leave by radius.
	/// </summary>
	public static readonly string[] BombBlotEffects = { "BombBlot_R0", "BombBlot_R1", "BombBlot_R2", "BombBlot_R3" };

	/// <summary>
	/// Sound names of the bomb blasts by radius.
	/// </summary>
	public static readonly string[] BombCrushSounds = { "BombCrush0", "BombCrush1", "BombCrush2", "BombCrush3" };

	/// <summary>
	/// How many bombs a rainbow mixed with a bomb of radius 0-3 (targets 21-24) spreads, at least
	/// and at most.
	/// </summary>
	public static readonly int[] MIN_BOMB_PLUS_RAINOW_AMOUNT = { 3, 3, 2, 2 };

	public static readonly int[] MAX_BOMB_PLUS_RAINOW_AMOUNT = { 5, 4, 4, 3 };

	/// <summary>
	/// The four 2x2 squares a chip can be part of, as (x, y) offsets from that chip.
	/// </summary>
	public static readonly int[][,] _squareMap =
	{
		new int[,] { { 0, 0 }, { 1, 0 }, { 0, 1 }, { 1, 1 } },
		new int[,] { { 0, 0 }, { -1, 0 }, { 0, 1 }, { -1, 1 } },
		new int[,] { { 0, 0 }, { 1, 0 }, { 0, -1 }, { 1, -1 } },
		new int[,] { { 0, 0 }, { -1, 0 }, { 0, -1 }, { -1, -1 } },
	};

	/// <summary>
	/// PlayerPrefs key of the game server id; each server environment keeps its own.
	/// </summary>
	public static string GetKeyGameId()
	{
		return KEY_GAME_ID + GetEnvironmentPostfix();
	}

	/// <summary>
	/// PlayerPrefs key of the game server token; each server environment keeps its own.
	/// </summary>
	public static string GetKeyGameToken()
	{
		return KEY_GAME_TOKEN + GetEnvironmentPostfix();
	}

	/// <summary>
	/// The text key (sheet "Match3") of a level goal by its id.
	/// </summary>
	public static string GetLocalizationString(int id)
	{
		return "CollectItem_" + id;
	}

	/// <summary>
	/// Cells a bomb of radius r destroys: every cell within r + 1 steps (Chebyshev distance) of
	/// the bomb, the bomb's own cell excluded, as rows of (x, y) offsets.
	/// </summary>
	public static int[,] GetExplosionMap(int radius)
	{
		return GetRectMap(radius + 1, radius + 1, 1, radius + 1);
	}

	/// <summary>
	/// The lawnmower's track: count cells in the direction of travel from its cell, each with radius
	/// cells to either side.
	/// </summary>
	public static int[,] GetExplosionMap(int radius, MoveDirection direction, int count)
	{
		Vector2Int step = GetStep(direction);
		List<int[]> cells = new List<int[]>();
		for (int s = 0; s < count; s++)
		{
			for (int w = -radius; w <= radius; w++)
			{
				// The side offset is across the direction of travel.
				int x = step.x * s + (step.x == 0 ? w : 0);
				int y = step.y * s + (step.y == 0 ? w : 0);
				cells.Add(new[] { x, y });
			}
		}
		return ToMap(cells);
	}

	/// <summary>
	/// Cells whose chips are shaken by a bomb of radius r: the ring just outside its blast.
	/// </summary>
	public static int[,] GetImpulseMap(int radius)
	{
		int ring = radius + 2;
		return GetRectMap(ring, ring, ring, ring);
	}

	/// <summary>
	/// The blast of two bombs of radii r1 and r2 swapped into each other (dx, dy apart): the
	/// cells within r1 + r2 + 2 steps, stretched by the distance between them along its axis.
	/// </summary>
	public static IExplosion GetBombExplosion(int radius1, int radius2, int deltaX, int deltaY)
	{
		int reach = radius1 + radius2 + 2;
		int reachX = reach + deltaX;
		int reachY = reach + deltaY;
		int[,] explosionMap = GetRectMap(reachX, reachY, 1, System.Math.Max(reachX, reachY));
		int[,] impulseMap = GetRectMap(reachX + 1, reachY + 1, System.Math.Max(reachX, reachY) + 1, System.Math.Max(reachX, reachY) + 1);
		return new MixExplosion(explosionMap, impulseMap, Match3Engine.Core.Ability.Interact.Explosion.Fire, radius1, radius2);
	}

	/// <summary>
	/// Coins a piece gives when it explodes after the level is won: a bomb one more than its
	/// radius, anything else one.
	/// </summary>
	public static int GetCoinsByChip(MonoBehaviour chip)
	{
		Bomb bomb = chip as Bomb;
		if (bomb != null)
		{
			return bomb.Radius + 1;
		}
		return 1;
	}

	private static string GetEnvironmentPostfix()
	{
		GeneralSettings settings = ResourceManager.GetGeneralSettings();
		if (settings == null || settings.environment == GeneralSettings.Environment.Production)
		{
			return string.Empty;
		}
		return "_" + settings.environment;
	}

	private static Vector2Int GetStep(MoveDirection direction)
	{
		switch (direction)
		{
			case MoveDirection.Up:
				return new Vector2Int(0, 1);
			case MoveDirection.Left:
				return new Vector2Int(-1, 0);
			case MoveDirection.Right:
				return new Vector2Int(1, 0);
			default:
				return new Vector2Int(0, -1);
		}
	}

	/// <summary>
	/// Offsets (x, y) with |x| &lt;= reachX and |y| &lt;= reachY whose Chebyshev distance is from
	/// minDistance to maxDistance.
	/// </summary>
	private static int[,] GetRectMap(int reachX, int reachY, int minDistance, int maxDistance)
	{
		List<int[]> cells = new List<int[]>();
		for (int x = -reachX; x <= reachX; x++)
		{
			for (int y = -reachY; y <= reachY; y++)
			{
				int distance = System.Math.Max(System.Math.Abs(x), System.Math.Abs(y));
				if (distance >= minDistance && distance <= maxDistance)
				{
					cells.Add(new[] { x, y });
				}
			}
		}
		return ToMap(cells);
	}

	private static int[,] ToMap(List<int[]> cells)
	{
		int[,] map = new int[cells.Count, 2];
		for (int i = 0; i < cells.Count; i++)
		{
			map[i, 0] = cells[i][0];
			map[i, 1] = cells[i][1];
		}
		return map;
	}
}
