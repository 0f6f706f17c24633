/*
 * Finds, loads and saves match-3 level data, and keeps the result in static fields that other code
 * reads. GetFieldData is the main path. It parses the balance XML on first need and builds a file
 * name such as st007 under a folder chosen by Match3Type and LevelKey. When the player has a test
 * group it swaps in an A/B variant, then loads the level asset (trying a per-fail version first),
 * clones it and finds the matching balance entry. LoadLevel passes the result to FieldAssistant
 * and SessionAssistant, while the creator methods read and write XML in streaming assets instead
 * of asset bundles.
 */
using System;
using System.IO;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Core;
using Match3Engine.Core;
using Match3Engine.Core.EventSystem;
using EventManager = Match3Engine.Core.EventSystem.EventManager;
using Match3Engine.Creator;
using Match3Level;

namespace Match3Engine {
	/// <summary>
	/// Scene singleton whose instance only drives auto-loading in Start; all other state is static,
	/// so the most recent load call decides the current level data seen by every reader.
	/// </summary>
	public class LevelLoadController : MonoSingleton<LevelLoadController> {
		private static int m_CurrentLevel;
		private static int m_CurrentOverrideLevel;
		/// <summary>
		/// Match3Type and LevelKey choose both the balance group and the asset folder; when
		/// Match3Type is not Default, GetFieldData ignores its levelNum argument and loads
		/// CurrentLevel instead.
		/// </summary>
		private static Match3Type m_Match3Type;
		private static string m_LevelKey = string.Empty;

		public static int CurrentLevel {
			get { return m_CurrentLevel; }
			set { m_CurrentLevel = value; }
		}
		public static int CurrentOverrideLevel {
			get { return m_CurrentOverrideLevel; }
			set { m_CurrentOverrideLevel = value; }
		}
		public static Match3Type Match3Type {
			get { return m_Match3Type; }
			set { m_Match3Type = value; }
		}
		public static string LevelKey {
			get { return m_LevelKey; }
			set { m_LevelKey = value; }
		}
		/// <summary>
		/// Set by GetFieldData on each load: the group id when a variant was picked, otherwise
		/// empty, with CurrentABVariant null in that case.
		/// </summary>
		public static string CurrentABGroupId { get; protected set; }
		public static ABTestVariant CurrentABVariant { get; protected set; }
		public static bool Completed { get; set; }

		/// <summary>
		/// Filled by GetFieldData or GetCreatorFieldData: the plain fields refer to a clone made
		/// with Object.Instantiate, the Origin fields to the object that was loaded.
		/// </summary>
		public static Match3Level.FieldData currFieldData;
		public static Match3Level.FieldData currFieldDataOrigin;
		public static Match3Level.LevelBalance currLevelBalance;
		public static Match3Level.LevelData currLevelData;
		public static Match3Level.LevelData currLevelDataOrigin;
		/// <summary>
		/// Parsed once on first need and reused afterwards; nothing here reloads it, so game and
		/// creator paths share whichever source parsed it first.
		/// </summary>
		private static LevelsBalance _levelsBalance;
		private static LevelsScheme _scheme;
		/// <summary>
		/// Maps "type/groupKey/abGroupId/levelKey" to the variant index drawn for it, so repeated
		/// loads in one run get the same variant.
		/// </summary>
		private static readonly Dictionary<string, int> _abVariantIds = new Dictionary<string, int>();

		public bool AutoLoad;

		/// <summary>
		/// Returns null when no group matches; it reads _levelsBalance without loading it, so an
		/// earlier call must already have parsed the balance.
		/// </summary>
		public static LevelBalanceGroup CurrLevelBalanceGroup {
			get {
				LevelBalanceGroup[] arrLevelsGroup = _levelsBalance.groups;
				return arrLevelsGroup.FirstOrDefault((LevelBalanceGroup x) => x.type == Match3Type && x.key == LevelKey);
			}
		}
		/// <summary>
		/// Same lookup as CurrLevelBalanceGroup but for any type and key, parsing
		/// Levels/Match3Levels from the asset bundles first if nothing has loaded it yet.
		/// </summary>
		public static LevelBalanceGroup GetBalanceGroupByTypeAndKey(Match3Type type, string levelKey) {
			if(_levelsBalance == null) {
				var xmlMtchLevelText = MonoSingleton<AssetBundlesLoader>.Instance.GetMatch3TextData(null, "Levels/Match3Levels");
				if(xmlMtchLevelText) {
					var levelLoader = new LevelLoaderXML(new MemoryStream(xmlMtchLevelText.bytes));
					_levelsBalance = levelLoader.Load<LevelsBalance>();
				}
			}
			LevelBalanceGroup[] arrLevelsGroup = _levelsBalance.groups;
			return arrLevelsGroup.FirstOrDefault((LevelBalanceGroup x) => x.type == type && x.key == levelKey);
		}

		/// <summary>
		/// Last number passed to LoadLevel(int) or used by the creator branch of Start;
		/// LoadCurrLevel reloads from it.
		/// </summary>
		public static int loadedLevelNum { get; private set; }
		/// <summary>
		/// Runs only when AutoLoad is set. The level number comes from GameController, or is 1
		/// without one, unless the level creator has a level selected; that level is then read from
		/// streaming assets and its task panel shown.
		/// </summary>
		private void Start() {
			if(AutoLoad) {
				int levelNum = MonoSingleton<GameController>.HasInstance ? MonoSingleton<GameController>.Instance.GetMatch3Level() : 1;
				if(CreatorFieldAssistant.currentLevel != -1) {
					levelNum = CreatorFieldAssistant.currentLevel;
					loadedLevelNum = levelNum;
					LoadLevel(GetCreatorFieldData(levelNum));
					MonoSingleton<HUDController>.Instance.ShowTaskPanel(levelNum);
				} else {
					LoadLevel(levelNum);
					var loadingScreen = MonoSingleton<UIMainController>.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen");
					if(loadingScreen) {
						// Declared as null before assignment so the lambda can unsubscribe itself:
						// the setup sequence runs once, when the loading screen starts its close
						// animation, and only if that window was found.
						Action<UIBaseWindow.WindowState> onLoadingClosed = null;
						onLoadingClosed = (state) => {
							if(state == UIBaseWindow.WindowState.CloseAnimation) {
								InvokeHelper.Invoke(EventManager.GetSequence<ICoreTaskLogic>(x => x.LevelSetupRoutine()));
								loadingScreen.OnCurrentWindowState -= onLoadingClosed;
							}
						};
						loadingScreen.OnCurrentWindowState += onLoadingClosed;
					}
				}
			}
		}
		IEnumerator LevelSetupRoutine() {
			yield return EventManager.GetSequence<ICoreTaskLogic>(x => x.LevelSetupRoutine());
		}
		/// <summary>
		/// True only when the last GetFieldData call picked a variant.
		/// </summary>
		public static bool IsABTestLevel() {
			return !string.IsNullOrEmpty(CurrentABGroupId) && CurrentABVariant != null;
		}
		public static void LoadCurrLevel() {
			LoadLevel(loadedLevelNum);
		}
		/// <summary>
		/// Records the number before loading so LoadCurrLevel can repeat it; GetFieldData may still
		/// load CurrentLevel instead when Match3Type is not Default.
		/// </summary>
		public static void LoadLevel(int levelNum) {
			loadedLevelNum = levelNum;
			LoadLevel(GetFieldData(levelNum));
		}
		/// <summary>
		/// Null data is ignored. The field is built before the session starts, and Completed is
		/// reset for the new level.
		/// </summary>
		public static void LoadLevel(FieldData fieldData) {
			if(fieldData != null) {
				FieldAssistant.main.CreateField(fieldData);
				SessionAssistant.main.StartSession();
				Completed = false;
			}
		}
		/// <summary>
		/// Called for GetFieldData's side effects: it refreshes the current field data, balance
		/// entry and A/B state for CurrentLevel and discards the returned data.
		/// </summary>
		public static void LoadLevelBalance() {
			GetFieldData(CurrentLevel);
		}
		/// <summary>
		/// Builds one entry per goal, keyed by pluralized localized text, with a value pairing a
		/// goal id and its target count. Data comes from the creator XML when a creator level is
		/// selected, otherwise from GetFieldData. Because keys are localized strings, two goals
		/// yielding the same text make Dictionary.Add throw. Returns null rather than an empty
		/// dictionary when the level has no goals.
		/// </summary>
		public static Dictionary<string, KeyValuePair<int, int>> GetLevelTasks(int levelNum) {
			FieldData fieldData;
			if(CreatorFieldAssistant.currentLevel == -1) {
				fieldData = GetFieldData(levelNum);
			} else {
				fieldData = GetCreatorFieldData(levelNum);
			}
			var dictionary = new Dictionary<string, KeyValuePair<int, int>>();
			if(fieldData.photoFragments != null && fieldData.photoFragments.Length > 0) {
				dictionary.Add(LocalizationUtils.GetPluralized("CollectGnome", "Match3", fieldData.photoFragments.Length), new KeyValuePair<int, int>(11, fieldData.photoFragments.Length));
			}
			if(fieldData.jam != null && fieldData.jam.total > 0) {
				// Only these three jam ids produce an entry; any other jamId adds nothing. Jam 7
				// is reported under goal id 8, while the other two reuse their jam id.
				if(fieldData.jam.jamId == 7) {
					dictionary.Add(LocalizationUtils.GetPluralized("CollectJam", "Match3", fieldData.jam.total), new KeyValuePair<int, int>(8, fieldData.jam.total));
				} else if(fieldData.jam.jamId == 1003) {
					dictionary.Add(LocalizationUtils.GetPluralized("CollectIceMushroom", "Match3", fieldData.jam.total), new KeyValuePair<int, int>(1003, fieldData.jam.total));
				} else if(fieldData.jam.jamId == 1036) {
					dictionary.Add(LocalizationUtils.GetPluralized("CollectHeartDrop", "Match3", fieldData.jam.total), new KeyValuePair<int, int>(1036, fieldData.jam.total));
				}
			}
			// Seamless goals are added with a count of 0.
			if(fieldData.nextLevelSettings.seamlessGoal != 0) {
				dictionary.Add(LocalizationUtils.GetPluralized(Constants.GetLocalizationString(fieldData.nextLevelSettings.seamlessGoal), "Match3", 0), new KeyValuePair<int, int>(fieldData.nextLevelSettings.seamlessGoal, 0));
			}
			if(fieldData.goal1 != null && fieldData.goal1.count > 0) {
				dictionary.Add(LocalizationUtils.GetPluralized(Constants.GetLocalizationString(fieldData.goal1.colorId), "Match3", fieldData.goal1.count), new KeyValuePair<int, int>(fieldData.goal1.colorId, fieldData.goal1.count));
			}
			if(fieldData.goal2 != null && fieldData.goal2.count > 0) {
				dictionary.Add(LocalizationUtils.GetPluralized(Constants.GetLocalizationString(fieldData.goal2.colorId), "Match3", fieldData.goal2.count), new KeyValuePair<int, int>(fieldData.goal2.colorId, fieldData.goal2.count));
			}
			if(fieldData.goal3 != null && fieldData.goal3.count > 0) {
				dictionary.Add(LocalizationUtils.GetPluralized(Constants.GetLocalizationString(fieldData.goal3.colorId), "Match3", fieldData.goal3.count), new KeyValuePair<int, int>(fieldData.goal3.colorId, fieldData.goal3.count));
			}
			if(fieldData.yogurt != null && fieldData.yogurt.count > 0) {
				dictionary.Add(LocalizationUtils.GetPluralized("ClearHoney", "Match3", fieldData.yogurt.count), new KeyValuePair<int, int>(16, fieldData.yogurt.count));
			}
			// The entry is gated on maxOnField, but its count is lizardLevelTarget.
			if(fieldData.lizardSettings != null && fieldData.lizardSettings.maxOnField > 0) {
				dictionary.Add(LocalizationUtils.GetPluralized("CollectLizards", "Match3", fieldData.lizardSettings.lizardLevelTarget), new KeyValuePair<int, int>(15, fieldData.lizardSettings.lizardLevelTarget));
			}
			for(int j = 0; j < fieldData.collectibleItems.Length; j++) {
				var collectibleItem = fieldData.collectibleItems[j];
				if(collectibleItem.collectible) {
					dictionary.Add(LocalizationUtils.GetPluralized(Constants.GetLocalizationString(collectibleItem.id), "Match3", collectibleItem.total), new KeyValuePair<int, int>(collectibleItem.id, collectibleItem.total));
				}
			}
			// Sums diamonds and coins over all cells. DOUBLE_DIAMONDS is tested first because it
			// also contains DIAMONDS, so a cell with oldMud DOUBLE_DIAMONDS and 3 coins adds 2 + 3
			// = 5.
			var num = 0;
			foreach(var lineData in fieldData.lines) {
				foreach(var cellData in lineData.cells) {
					if(!string.IsNullOrEmpty(cellData.oldMud) || cellData.coins > 0) {
						if(!string.IsNullOrEmpty(cellData.oldMud)) {
							if(cellData.oldMud.IndexOf("DOUBLE_DIAMONDS") != -1) {
								num += 2;
							} else if(cellData.oldMud.IndexOf("DIAMONDS") != -1) {
								num++;
							}
						}
						if(cellData.coins > 0) {
							num += cellData.coins;
						}
					}
				}
			}
			var collection = dictionary;
			// FirstOrDefault yields a default pair with a null Key when nothing matches, so the
			// summed total is added under goal id 14 only if no earlier entry already uses that
			// id.
			string goalCoins = collection.FirstOrDefault(x => x.Value.Key == 14).Key;
			if(num > 0 && goalCoins == null) {
				dictionary.Add(LocalizationUtils.GetPluralized(Constants.GetLocalizationString(14), "Match3", num), new KeyValuePair<int, int>(14, num));
			}
			return dictionary.Count <= 0 ? null : dictionary;
		}
		/// <summary>
		/// Parses Levels/ABTestScheme on first need, then walks group, A/B group and level by key,
		/// returning null at any missing step. SingleOrDefault throws when more than one entry
		/// matches, so these keys must be unique in the scheme.
		/// </summary>
		public static ABTestVariant GetABTestVariant(Match3Type groupType, string groupKey, string abTestGroupId, string levelKey) {
			if(_scheme == null) {
				var xmlMtchLevelText = MonoSingleton<AssetBundlesLoader>.Instance.GetMatch3TextData(null, "Levels/ABTestScheme");
				if(xmlMtchLevelText) {
					var levelLoader = new LevelLoaderXML(new MemoryStream(xmlMtchLevelText.bytes));
					_scheme = levelLoader.Load<LevelsScheme>();
				}
			}
			if(_scheme != null) {
				var group = _scheme.groups.SingleOrDefault(x => x.type == groupType && x.key == groupKey);
				if(group != null && group.abGroups != null) {
					var abGroup = group.abGroups.SingleOrDefault(x => x.groupId == abTestGroupId);
					if(abGroup != null && abGroup.levels != null) {
						var abLevel = abGroup.levels.SingleOrDefault(x => x.key == levelKey);
						if(abLevel != null) {
							// For a Default level with an empty key and group g this gives
							// "Default//g/st007". Random.Range with int bounds excludes the upper
							// bound, so three variants give index 0, 1 or 2, drawn once per key.
							var variantKey = groupType + "/" + groupKey + "/" + abTestGroupId + "/" + levelKey;
							int variantId;
							if(!_abVariantIds.TryGetValue(variantKey, out variantId)) {
								variantId = UnityEngine.Random.Range(0, abLevel.variants.Length);
								_abVariantIds[variantKey] = variantId;
							}
							var variant = new ABTestVariant {
								id = variantId
							};
							variant.filename = abLevel.variants[variant.id].filename;
							return variant;
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// cashed lets a caller reuse currFieldData when it already holds the same file name. A/B
		/// selection and abData are updated before that check, so the name compared is the
		/// variant's.
		/// </summary>
		public static FieldData GetFieldData(int levelNum, bool cashed = false) {
			var path = "Levels/";
			var abTestGroupId = MonoSingleton<GameController>.HasInstance ? MonoSingleton<GameController>.Instance.GetABTestGroupId() : string.Empty;
			// Get balance
			if(_levelsBalance == null) {
				var xmlMtchLevelText = MonoSingleton<AssetBundlesLoader>.Instance.GetMatch3TextData(null, path + "Match3Levels");
				if(xmlMtchLevelText) {
					var levelLoader = new LevelLoaderXML(new MemoryStream(xmlMtchLevelText.bytes));
					_levelsBalance = levelLoader.Load<LevelsBalance>();
				}
			}
			// level key
			var levelKey = string.Empty;
			// For a non-default type the folder becomes Levels/<type>/<key>/, lower-cased as a
			// whole, so a key of Spring gives levels/<type>/spring/, and levelNum is replaced by
			// CurrentLevel.
			if(Match3Type != Match3Type.Default) {
				levelKey = LevelKey;
				path += Match3Type + "/" + LevelKey + "/";
				path = path.ToLower();
				levelNum = CurrentLevel;
			}
			// ab test
			var abData = MonoSingleton<StorageController>.Instance.data.abData;
			// D3 pads to three digits: 7 gives st007, 123 gives st123, and 1234 stays st1234.
			var fileName = "st" + levelNum.ToString("D3");
			CurrentABVariant = null;
			// abData.level and abData.variant are zeroed first and set to the level number and
			// variant index only when a variant is found.
			if(!string.IsNullOrEmpty(abTestGroupId)) {
				abData.level = 0;
				abData.variant = 0;
				CurrentABVariant = GetABTestVariant(Match3Type, levelKey, abTestGroupId, fileName);
				if(CurrentABVariant != null) {
					fileName = CurrentABVariant.filename;
					CurrentABGroupId = abTestGroupId;

					abData.level = levelNum;
					abData.variant = CurrentABVariant.id;
				} else {
					CurrentABGroupId = string.Empty;

					abData.level = 0;
					abData.variant = 0;
				}
			} else {
				CurrentABGroupId = string.Empty;

				abData.level = 0;
				abData.variant = 0;
			}
			
			if(ResourceManager.GetGeneralSettings().DebugMode) {
				Debug.Log(string.Format("Level: {0}", fileName));
			}
			
			//caching level data to keep the level loading process(by levelNum) in sync between editor and actual (in-game) loading
			if(cashed && currFieldData != null && currFieldData.LevelId == fileName) {
				return currFieldData;
			}
			// Get field data
			var filepath = path + fileName;
			Match3Level.LevelData gameLevelData = null;
			var fails = MonoSingleton<GameController>.Instance.GetMatch3Fails(levelKey);
			if(fails >= 0) {
				gameLevelData = MonoSingleton<AssetBundlesLoader>.Instance.GetMatch3LevelData(null, $"{filepath}_{fails}");
			}
			if(gameLevelData == null) {
				gameLevelData = MonoSingleton<AssetBundlesLoader>.Instance.GetMatch3LevelData(null, filepath);
			}
			// Instantiate field data
			var instancedField = UnityEngine.Object.Instantiate(gameLevelData);
			currFieldDataOrigin = gameLevelData.levelData;
			currFieldDataOrigin.LevelId = fileName;
			currFieldData = instancedField.levelData;
			currFieldData.LevelId = fileName;
			currLevelData = instancedField;
			currLevelDataOrigin = gameLevelData;
			// Set Level Balance
			currLevelBalance = null;
			// Leaves currLevelBalance null when no group of the current type and key lists this
			// file name; the break only exits the inner loop.
			foreach(var group in _levelsBalance.groups) {
				if(group.type != Match3Type) {
					continue;
				}
				if(group.key != levelKey) {
					continue;
				}
				foreach(var levelBalance in group.levels) {
					if(levelBalance.levelId == fileName) {
						currLevelBalance = levelBalance;
						break;
					}
				}
			}
			// When Match3Type is Default this clears LevelKey to empty.
			LevelKey = levelKey;
			return currFieldData;
		}
		/// <summary>
		/// Creator path: reads the balance and the level XML from streaming assets instead of asset
		/// bundles. levelKey stays empty, so only groups with an empty key are searched, and
		/// LevelId is set to the bare number (7, not st007).
		/// </summary>
		public static FieldData GetCreatorFieldData(int levelNum) {
			var fileName = "st" + levelNum.ToString("D3");
			// Get Level Balance
			if(_levelsBalance == null) {
				string balancePath = string.Empty;
				balancePath = Application.streamingAssetsPath + "/Match3Levels.xml";
				LevelLoaderXML loader = new LevelLoaderXML(balancePath);
				_levelsBalance = loader.Load<LevelsBalance>();
			}
			var levelKey = string.Empty;
			currLevelBalance = null;
			foreach(var group in _levelsBalance.groups) {
				if(group.type != Match3Type) {
					continue;
				}
				if(group.key != levelKey) {
					continue;
				}
				foreach(var levelBalance in group.levels) {
					if(levelBalance.levelId == fileName) {
						currLevelBalance = levelBalance;
						Debug.Log(currLevelBalance);
						break;
					}
				}
			}
			
			string filePath = string.Empty;
			filePath = Application.streamingAssetsPath + "/" + fileName + ".xml";
			LevelLoaderXML levelLoader = new LevelLoaderXML(filePath);
			Match3Level.LevelData levelData = levelLoader.Load<Match3Level.LevelData>();
			
			Match3Level.LevelData instancedField = UnityEngine.Object.Instantiate(levelData);
			currFieldDataOrigin = levelData.levelData;
			currLevelDataOrigin = levelData;
			currFieldData = instancedField.levelData;
			currLevelData = instancedField;
			currFieldData.LevelId = levelNum.ToString();
			return currFieldData;
		}
		/// <summary>
		/// Wraps the field in a new LevelData and writes it to streaming assets as stNNN.xml,
		/// saving the balance file first.
		/// </summary>
		public static void SaveFieldData(Match3Level.FieldData fieldData, int levelNumber) {
			var fileName = "st" + levelNumber.ToString("D3");
			string filePath = string.Empty;
			filePath = Application.streamingAssetsPath + "/" + fileName + ".xml";
			LevelLoaderXML levelLoader = new LevelLoaderXML(new MemoryStream());
			Match3Level.LevelData levelData = new Match3Level.LevelData();
			levelData.levelData = fieldData;
			SaveLevelBalanceData(levelNumber);
			levelLoader.Save<Match3Level.LevelData>(levelData, filePath, "UTF-8");
		}
		/// <summary>
		/// Writes currLevelBalance over the matching entry in groups of the current type with an
		/// empty key, then rewrites the whole Match3Levels.xml; with no current balance the file is
		/// rewritten from the loaded data as it is.
		/// </summary>
		public static void SaveLevelBalanceData(int levelNumber) {
			var fileName = "st" + levelNumber.ToString("D3");
			string filePath = string.Empty;
			filePath = Application.streamingAssetsPath + "/Match3Levels.xml";
			LevelLoaderXML levelLoader = new LevelLoaderXML(filePath);
			if(_levelsBalance == null) {
				_levelsBalance = levelLoader.Load<LevelsBalance>();
			}
			var levelKey = string.Empty;
			if(currLevelBalance != null) {
				for(int i = 0; i < _levelsBalance.groups.Length; i++) {
					if(_levelsBalance.groups[i].type != Match3Type) {
						continue;
					}
					if(_levelsBalance.groups[i].key != levelKey) {
						continue;
					}
					for(int j = 0; j < _levelsBalance.groups[i].levels.Length; j++) {
						if(_levelsBalance.groups[i].levels[j].levelId == fileName) {
							_levelsBalance.groups[i].levels[j] = currLevelBalance;
							break;
						}
					}
				}
			}
			if(_levelsBalance != null) {
				levelLoader.Save<LevelsBalance>(_levelsBalance, filePath, "UTF-8");
			}
		}

		/// <summary>
		/// Result of GetABTestVariant: the index into the level's variants and the file name that
		/// replaces stNNN when loading.
		/// </summary>
		public class ABTestVariant {
			public int id;
			public string filename;
		}
	}
}
