/*
 * Builds and holds a match-3 board from level data, and gives the rest of the game lookups and
 * factories for its slots and chips. CreateField clears the previous board and picks a chipset
 * from the pattern that fits the player's fail count. It then lays out one slot per existing cell
 * and runs CreateChips, a fixed chain of Generate passes that each read cellsData with a row flip
 * and attach items to slots through ContentAssistant. The static main instance, field, the slots
 * dictionary, cellsData and ChangedItemsInfo are the state those passes share, so CreateField must
 * run before the factories and lookups here are used. Once built, LateUpdate drives gravity each
 * frame, and the helpers pick random slots, count colours and build single chips on request.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine.Abilities;
using Match3Engine.Abilities.Extension;
using Match3Engine.Abilities.Path;
using Match3Engine.Core;
using Match3Level;
using Match3Engine.Core.Chipset;
using System.Diagnostics;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using Math = UnityEngine.Mathf;
using HiddenAnimal = Match3Engine.Abilities.HiddenAnimalAbility;
using Random = UnityEngine.Random;

namespace Match3Engine {
	/// <summary>
	/// Callers reach this component through the static main field rather than through a reference,
	/// so the static width and height, and any code calling main, depend on Awake having run.
	/// </summary>
	public class FieldAssistant : MonoBehaviour {
		/// <summary>
		/// Reads the board of main, not of this instance. It gives 0 before any field exists, which
		/// makes LateUpdate's loops run zero times before CreateField. If main itself is still
		/// null, this throws.
		/// </summary>
		public static int width {
			get {
				if (main.field != null) {
					return main.field.width;
				}
				return 0;
			}
		}
		public static int height {
			get {
				if (main.field != null) {
					return main.field.height;
				}
				return 0;
			}
		}

		/// <summary>
		/// Set in Awake, so when several instances exist, the last one to wake is the one the
		/// static members and callers see.
		/// </summary>
		public static FieldAssistant main;
		/// <summary>
		/// Maps board coordinates to slots, with x from the left and y counting up from the bottom
		/// row. GenerateSlots clears and refills it. The lookup methods below index it only after
		/// field.GetSlot accepts the coordinates, since a missing key would throw. 100 is only the
		/// starting capacity.
		/// </summary>
		public Dictionary<Vector2, Slot> slots = new Dictionary<Vector2, Slot>(100, new Vector2EqualityComparer());

		/// <summary>
		/// Row arrays copied from fieldData in CreateField and read through GetCell. They are in
		/// data order, with the top row at index 0.
		/// </summary>
		public Match3Level.LineData[] cellsData;
		/// <summary>
		/// Distance in world units between neighbouring slot centres. Walls are placed half of it
		/// away from a slot centre, on the shared edge.
		/// </summary>
		public float slotOffset = 0.7f;
		/// <summary>
		/// Checked at the top of LateUpdate. While it is true, no slot runs its gravity reaction.
		/// </summary>
		public bool stopGravity;

		[HideInInspector]
		public Field field;
		/// <summary>
		/// Parent of every slot and, through the slots, of the items placed on them, so destroying
		/// it removes the whole board in one call.
		/// </summary>
		public GameObject slotFolder;

		/// <summary>
		/// GetMaxCountId counts colours over this list, read through main.
		/// </summary>
		public List<Chip> allChips = new List<Chip>();
		/// <summary>
		/// Read by MarkAllSlotsReade, GetSlots and the random slot pickers. GenerateSlots empties
		/// it before a new board is built.
		/// </summary>
		public List<Slot> allSlots = new List<Slot>();
		public List<SlotForChip> allSlotsForChip = new List<SlotForChip>();
		public List<SlotGravity> allSlotGravities = new List<SlotGravity>();
		public List<SlotGenerator> allSlotGenerators = new List<SlotGenerator>();
		/// <summary>
		/// Lists of cached behaviours keyed by their exact runtime type. CacheItem and
		/// RemoveCachedItem change them, and the GetCachedItems family reads them.
		/// </summary>
		public Dictionary<Type, List<MonoBehaviour>> allOther = new Dictionary<Type, List<MonoBehaviour>>();

		/// <summary>
		/// Raised by CreateField after the new field, fieldData and cellsData are set and
		/// SessionAssistant is reset, but before the chipset, slots and chips exist.
		/// </summary>
		public static event UnityAction OnStartCreateField;

		public Match3Level.FieldData fieldData;
		/// <summary>
		/// Pairs of fromId and toId that swap chip ids during generation. CreateField replaces it
		/// with an empty list before raising OnStartCreateField, so only entries added after that
		/// point take effect. GetNewSimpleChip reads its Count, so calling it before the first
		/// CreateField throws.
		/// </summary>
		public List<InGameEvents.ChangeChipPart.ChangeItemInfo> ChangedItemsInfo;

		/// <summary>
		/// Keyed by runtime type, so a subclass is cached apart from its base type.
		/// </summary>
		public void CacheItem(MonoBehaviour item) {
			// Adds without checking for an existing entry, so caching the same item twice lists it
			// twice and needs two removals.
			Type type = item.GetType();

			if (!allOther.ContainsKey(type)) {
				allOther.Add(type, new List<MonoBehaviour>());
			}

			allOther[type].Add(item);

		}

		/// <summary>
		/// List.Remove drops only the first occurrence. The type key stays even when its list
		/// becomes empty, so GetCachedItems then returns an empty list rather than null, while
		/// HasCachedItems returns false.
		/// </summary>
		public void RemoveCachedItem(MonoBehaviour item) {
			Type type = item.GetType();

			if (!allOther.ContainsKey(type)) {
				return;
			}

			allOther[type].Remove(item);
		}


		public List<MonoBehaviour> GetCachedItems(Type type) {
			// Hands back the live cached list, so adding or removing through it changes the cache.
			// Only the exact type matches: asking for a base type does not return subclasses.
			return allOther.ContainsKey(type) ? allOther[type] : null;
		}

		public List<T> GetCachedItems<T>() where T : MonoBehaviour {
			Type t = typeof(T);

			// Returns a new cast list, and adding to it does not touch the cache. Unlike
			// ForceCachedItemsList, it returns null when the type was never cached.
			return allOther.ContainsKey(t) ? allOther[t].ConvertAll(mono => (T)mono) : null;
		}

		public int GetCachedItemsCount(Type type) {
			return allOther.ContainsKey(type) ? allOther[type].Count : 0;
		}

		public bool HasCachedItems(Type type) {
			// True only when the type has been cached and its list still holds at least one item.
			return allOther.ContainsKey(type) ? (0 < allOther[type].Count ? true : false) : false;
		}

		public List<MonoBehaviour> ForceCachedItemsList(Type type) {
			// Unlike GetCachedItems, this creates and stores an empty list for an unseen type, so
			// the caller can add items straight into the cache.
			if (!allOther.ContainsKey(type)) allOther[type] = new List<MonoBehaviour>();

			return allOther[type];
		}


		protected virtual void Awake() {
			// A subclass that overrides this must call the base version, or main stays unset and
			// the static width and height throw.
			main = this;
		}

		/// <summary>
		/// Runs the gravity reaction on every slot each frame, column by column and from bottom to
		/// top. stopGravity freezes all falling.
		/// </summary>
		void LateUpdate() {

			if (stopGravity) {
				return;
			}
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					// Cells with no slot, which are holes in the board, give null and are passed
					// over.
					Slot slot = GetSlot(x, y);
					if (slot != null) {
						slot.SlotGravity.GravityReaction();
					}
				}
			}
		}

		/// <summary>
		/// Set in CreateField from the chosen pattern's rainbow probability and sides.
		/// </summary>
		public RainbowTarget RainbowTarget { get; private set; }

		public virtual void CreateField(FieldData data) {
			// Must exist before CreateChips, because GenerateChips and GetNewSimpleChip read its
			// Count.
			ChangedItemsInfo = new List<InGameEvents.ChangeChipPart.ChangeItemInfo>();
			// The old slot folder is destroyed before anything new is built. Destroy is deferred,
			// so the old objects still exist until the end of the frame.
			RemoveField();

			field = new Field(data.width, data.height);
			fieldData = data;
			// Built before anything calls GetCell. Every Generate pass, GetPresetMap and
			// GetMatchMap read cells through it.
			cellsData = CopyLineData(fieldData);
			SessionAssistant.Reset();
			EventHelper.SafeCall(OnStartCreateField);

			// The number of times the player has failed this level selects a harder or easier
			// pattern. Without a GameController the count is 0.
			var threshold = 0;
			if (GameController.HasInstance) {
				threshold = GameController.Instance.GetMatch3Fails(LevelLoadController.LevelKey, LevelLoadController.Match3Type);
			}

			// Worked case: with 4 fails and patterns at thresholds 0, 3 and 5, the pattern at 3
			// supplies the chipset and rainbow settings, provided its fruit list is not empty.
			var sett = GetPatternSettings(threshold, data);
			var chip = sett.chipset;

			// The chipset must be installed in ChipSet before GenerateSlots and CreateChips, since
			// GenerateChips draws random ids from it through GetRandomChipId. ChipSet.Clear is
			// called before SetChipset installs the new one.
			var chipset = MakeChipset(chip.version, chip.fruitlist);
			var rainbow = MakeRainbowSettings(sett.rainbowProbability);
			ChipSet.Clear();
			ChipSet.SetChipset(chipset);
			RainbowTarget = rainbow;

			// Slots are built before CreateChips because every Generate pass finds slots with
			// GetSlot.
			GenerateSlots();
			CreateChips();

			// The session is enabled only after the whole board, chips included, has been
			// generated.
			SessionAssistant.main.enabled = true;
			Subscriber();

			// Puts the new folder at this object's origin, the point that the slot positions in
			// GenerateSlots are centred on.
			slotFolder.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// The order matters. Walls, transporters and ground are placed before GenerateChips, and
		/// blocks and color boxes come after it so they can wrap a chip that is already there. Each
		/// step skips slots already marked AlreadyGenerated. MarkAllSlotsReade comes last so that a
		/// second call builds nothing twice.
		/// </summary>
		public void CreateChips() {
			GeneratePath();
			GenerateWater();
			GenerateJelly();
			GenerateSteelPlate();
			GenerateGnomes();
			GenerateBottles();
			GenerateFlowerbeds();
			GenerateObstacles();
			GenerateWalls();
			GenerateTransporters();
			GeneratePlateFruits();
			GenerateGround();
			// GenerateChips runs after the ground, wall, obstacle and plate fruit passes.
			// IgnoreCell keeps it off cells of the kinds those passes build, such as mud, solid
			// water and fruit boxes.
			GenerateChips();
			GenerateStatues();
			// GenerateRandomWhaleKillers and the later hidden animal and soap bubble passes work
			// on chips already sitting in slots, so they must stay after GenerateChips.
			GenerateRandomWhaleKillers();
			GenerateLizards();
			GeneratePortals();
			GenerateCollectors();
			GenerateBlocks();
			GenerateColorBox();
			GenerateHoney();
			GenerateSoapBubbles();
			GenerateSpecialSlotGenerators();
			GenerateHiddenAnimals();
			GenerateHazelnut();
			GenerateExplodingBox();
			MarkAllSlotsReade();
		}

		void Subscriber() {

		}

		private PatternSettings GetPatternSettings(int threshold, FieldData data) {
			var sett = default(PatternSettings);
			// A null or empty pattern list goes straight to the level's default settings.
			if (data.patternlist != null && 0 < data.patternlist.Length) {
				var find = FindPattern(threshold, data.patternlist);
				if (find != null) {
					if (find.chipset.fruitlist != null && 0 < find.chipset.fruitlist.Length) {
						sett = find;
					}
				}
			}
			// sett stays null unless the pattern found has a non-empty fruit list. Otherwise the
			// level's own chipset and rainbow settings are used.
			return sett ?? MakeDefaultPattern(data);
		}

		/// <summary>
		/// Returns the pattern with the highest threshold that does not exceed the fail count.
		/// Example: thresholds 0, 3 and 5 with 4 fails pick 3. Returns null when every threshold is
		/// above the count.
		/// </summary>
		private PatternSettings FindPattern(int threshold, PatternSettings[] patternlist) {
			PatternSettings target = null;
			bool find = false;
			// OrderByDescending is a stable sort, so among patterns with the same threshold, the
			// one listed first in the level data wins.
			var list = patternlist.OrderByDescending(item => item.threshold).ToList();
			for (int i = 0; i < list.Count && !find; i++) {
				if (list[i].threshold <= threshold) {
					target = list[i];
					// Flipping find from false to true ends the loop at the first qualifying
					// pattern.
					find = !find;
				}
			}
			return target;
		}

		private PatternSettings MakeDefaultPattern(FieldData data) {
			// A threshold of -1 marks the fallback built from the level's own chipset version,
			// fruit list and rainbow probability.
			return new PatternSettings
			{
				threshold = -1,
				rainbowProbability = data.rainbowProbability,
				chipset = new ChipsetSettings
				{
					version = data.chipset,
					fruitlist = data.fruits
				}
			};
		}

		private ChipsetSettings GetChipsetSettings(int threshold, PatternSettings[] patternlist) {
			// Same descending search as FindPattern, but it returns only the chipset. When no
			// threshold is at or below the count, the result is default(ChipsetSettings).
			var sett = default(ChipsetSettings);
			bool find = false;
			var list = patternlist.OrderByDescending(item => item.threshold).ToList();
			for (int i = 0; i < list.Count && !find; i++) {
				if (list[i].threshold <= threshold) {
					sett = list[i].chipset;
					find = !find;
				}
			}
			return sett;
		}

		private IChipset MakeChipset(FieldData.ChipsetVersion version, Fruit[] fruitlist) {
			IChipset chipset = null;
			// DefaultUpgrade and CountWeight have their own chipset types. Every other version
			// value falls to WeightCustomChipset.
			switch (version) {
				case FieldData.ChipsetVersion.DefaultUpgrade:
					chipset = new WeightChipset();
					break;
				case FieldData.ChipsetVersion.CountWeight:
					chipset = new CountWeightChipset();
					break;
				default:
					chipset = new WeightCustomChipset();
					break;
			}
			// Each fruit's num and probability are added in list order. An empty list leaves the
			// chipset with no chips to draw.
			for (int index = 0; index < fruitlist.Length; index++) {
				chipset.AddChip(fruitlist[index].num, fruitlist[index].probability);
			}
			return chipset;
		}

		public RainbowTarget MakeRainbowSettings(RainbowProbability data) {
			// A new RainbowTarget holding the two values copied from the level data.
			return new RainbowTarget()
			{
				probability = data.probability,
				sides = data.sides
			};
		}

		public virtual void RemoveField() {
			// Unity's bool conversion skips a folder that was never created or has already been
			// destroyed.
			if (slotFolder) {
				Destroy(slotFolder);
			}
		}

		public virtual void RemoveFieldImmediate() {
			// DestroyImmediate removes the folder and its children before returning, unlike
			// RemoveField. Neither method clears slots or allSlots; GenerateSlots does that.
			if (slotFolder) {
				DestroyImmediate(slotFolder);
			}
		}

		public virtual void GenerateSlots() {
			// A new folder is created under this object on every call, so a rebuild after
			// RemoveField starts from an empty parent.
			slotFolder = new GameObject();
			slotFolder.name = "Slots";
			slotFolder.transform.parent = transform;

			allSlots.Clear();
			slots.Clear();

			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					// Level data is stored top row first while slot y grows upward, so board row j
					// reads data row height - j - 1. Every generator below repeats this flip;
					// GenerateStatues, GenerateHazelnut and GenerateRandomWhaleKillers instead
					// iterate data rows and flip when fetching the slot.
					CellData cell = GetCell(i, field.height - j - 1);
					try {
						// A cell gets a slot when it exists or is water. For example, a water cell
						// with exists false still gets one.
						field.slots[i, j] = cell.exists || (cell.water);
					} catch (Exception) {
						throw;
					}

					if (field.slots[i, j]) {
						Vector3 position = new Vector3();
						// Centres the board on the folder origin. With width 8 and slotOffset 0.7,
						// column 0 lands at x = -2.45 and column 7 at x = 2.45.
						position.x = -slotOffset * (0.5f * (field.width - 1) - i);
						position.y = -slotOffset * (0.5f * (field.height - 1) - j);

						// ContentAssistant supplies the slot from the "SlotEmpty" item at the
						// computed position, before the slot is reparented under the folder.
						Slot slot = ContentAssistant.main.GetItem<Slot>("SlotEmpty", position);
						slot.name = "Slot_" + i + "x" + j;
						slot.transform.parent = slotFolder.transform;
						slot.x = i;
						slot.y = j;
						slot.HideSelection();
						// Gives the checkerboard background by hiding the back on every cell where
						// i + j is even, and on every water cell.
						if ((i + j) % 2 == 0 || cell.water) {
							slot.DisableBack();
						}
						// Each loop step has its own coordinates, so Add never meets a duplicate
						// key during one build.
						slots.Add(new Vector2(i, j), slot);

						// Only birth cells keep their SlotGenerator. auto is turned on, and a
						// preset chip list is copied into a new list, so the generator's list is
						// separate from the level data. loopPresetChips takes the cell's loop
						// flag.
						if (cell.birth) {
							SlotGenerator generator = slot.GetComponent<SlotGenerator>();
							generator.auto = true;
							if (cell.PresetChipSettings != null && cell.PresetChipSettings.presetChips != null) {
								generator.presetChips = new List<int>(cell.PresetChipSettings.presetChips);
								generator.loopPresetChips = cell.PresetChipSettings.loop;
							}
						} else {
							// Other slots lose the component. Destroy is deferred, so the
							// component stays attached until the end of the frame.
							Destroy(slot.GetComponent<SlotGenerator>());
						}
					}
				}
			}

			// allSlots is cleared above and is not filled in this loop, so it holds only slots
			// that register themselves when they are created.
			foreach (Slot slot in allSlots) {
				slot.Initialize();
			}
		}

		public virtual void GenerateSpecialSlotGenerators() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					var cell = GetCell(i, field.height - j - 1);

					// Only cells with sG.enabled get the ability, and a cell with no slot is
					// passed over. The ability is added to the slot first and then initialised
					// with the cell's sG settings.
					if (cell.sG.enabled) {
						var slot = GetSlot(i, j);
						if (slot && slot.AlreadyGenerated) {
							continue;
						}
						if (slot) {
							var sGA = ContentAssistant.main.GetItem<SpecialSlotGenerationAbility>("SpecialSlotGenerationAbility");
							slot.AddAbility<SpecialSlotGenerationAbility>(sGA, true);
							sGA.Initialize(cell.sG);
						}
					}
				}
			}
		}

		public virtual void GeneratePath() {
			Slot slot;
			CellData cellData;
			Side side;
			List<PathAbility> pathAbilities = new List<PathAbility>();
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					cellData = GetCell(i, field.height - j - 1);
					slot = GetSlot(i, j);
					if (slot && slot.AlreadyGenerated) {
						continue;
					}
					// MoveDirection -1 means no path. Because of the else-if, a cell with both a
					// panther and a kangaroo direction gets only the panther path. The direction
					// int is cast straight to Side.
					if (cellData.MoveDirection != -1) {
						side = (Side)cellData.MoveDirection;
						var pantherPath = ContentAssistant.main.GetItem<PantherPathAbility>("PantherPathAbility");
						pantherPath.slot = slot;
						pantherPath.Initialize(side);
						slot.AddAbility<PantherPathAbility>(pantherPath, true);
						pathAbilities.Add(pantherPath);
						if (cellData.PantherTarget) {
							var pantherTarget = ContentAssistant.main.GetItem<PantherTargetAbility>("PantherTargetAbility");
							slot.AddAbility<PantherTargetAbility>(pantherTarget, true);
						}
					} else if (cellData.KangarooMoveDirection != -1) {
						side = (Side)cellData.KangarooMoveDirection;
						var kangarooPath = ContentAssistant.main.GetItem<KangarooPathAbility>("KangarooPathAbility");
						kangarooPath.slot = slot;
						kangarooPath.Initialize(side);
						slot.AddAbility<KangarooPathAbility>(kangarooPath, true);
						pathAbilities.Add(kangarooPath);
						if (cellData.KangarooTarget) {
							var kangarooTarget = ContentAssistant.main.GetItem<KangarooTargetAbility>("KangarooTargetAbility");
							slot.AddAbility<KangarooTargetAbility>(kangarooTarget, true);
						}
					}
				}
			}

			// UpdateBorder runs only after every path ability of this pass has been created, not
			// as each one is made.
			for (int i = 0; i < pathAbilities.Count; i++) {
				pathAbilities[i].UpdateBorder();
			}
		}

		public virtual void GenerateHiddenAnimals() {
			int i = 0;
			int j = 0;
			CellData cellData = null;
			Slot slot = null;
			for (i = 0; i < field.width; i++) {
				for (j = 0; j < field.height; j++) {
					cellData = GetCell(i, field.height - j - 1);
					slot = GetSlot(i, j);
					if (slot && slot.AlreadyGenerated) {
						continue;
					}
					if (cellData.hA.animalInside) {
						HiddenAnimal animal = null;
						// Animal ids 1020, 1021 and 1034 select HiddenAnimalFoxAbility,
						// HiddenAnimalRacoonAbility and HiddenAnimalNYFoxAbility. Any other id
						// leaves animal null, and nothing is attached.
						switch (cellData.hA.animalId) {
							case 1020: {
								animal = ContentAssistant.main.GetItem<HiddenAnimalFoxAbility>("HiddenAnimalFoxAbility");
								break;
							}
							case 1021: {
								animal = ContentAssistant.main.GetItem<HiddenAnimalRacoonAbility>("HiddenAnimalRacoonAbility");
								break;
							}
							case 1034: {
								animal = ContentAssistant.main.GetItem<HiddenAnimalNYFoxAbility>("HiddenAnimalFoxNewYearAbility");
								break;
							}
						}
						if (animal) {
							// The ability goes onto the chip in the slot, not onto the slot, so
							// GenerateChips must already have placed a chip there.
							slot.GetChip().AddAbility(animal, true);
							animal.Init();
						}
					}
				}
			}
		}

		public void MarkAllSlotsReade() {
			// Sets the flag that the Generate passes check before building on a slot, over every
			// slot in allSlots.
			foreach (Slot slot in allSlots) {
				slot.AlreadyGenerated = true;
			}
		}

		public virtual void GenerateWater() {
			GameObject itemGO;
			Water water;
			Slot slot;

			List<Water> nWater = new List<Water>();

			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					if (field.slots[i, j]) {
						if (cellData.water) {
							slot = GetSlot(i, j);
							if (slot.AlreadyGenerated) {
								continue;
							}

							// The slot is flagged as water before the water visual is attached to
							// it.
							slot.SetWater(true);

							itemGO = ContentAssistant.main.GetItem("Water");
							// Setting transform.parent keeps the world scale and rewrites
							// localScale. The prefab scale is therefore saved first and put back,
							// so it applies relative to the slot.
							Vector3 scale = itemGO.transform.localScale;
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "Water" + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							itemGO.transform.localScale = scale;
							water = itemGO.GetComponent<Water>();
							water.slot = slot;
							nWater.Add(water);
						}
					}
				}
			}

			// Water pieces are initialised only after all of them exist.
			foreach (Water wat in nWater) {
				wat.Initialize();
			}
		}

		public virtual void GenerateJelly() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					if (field.slots[i, j]) {
						// A leaf value above 0 both marks a jelly cell and sets the jelly's level.
						// The jelly is registered with the slot before its own Initialize runs.
						if (0 < cellData.leaf) {
							Slot slot = GetSlot(i, j);
							if (slot.AlreadyGenerated) {
								continue;
							}

							GameObject itemGO = ContentAssistant.main.GetItem("Jelly");
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "Jelly" + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							Jelly jelly = itemGO.GetComponent<Jelly>();
							jelly.level = cellData.leaf;
							jelly.slot = slot;
							slot.SetJelly(jelly);
							jelly.Initialize();
						}
					}
				}
			}
		}

		public virtual void GenerateSteelPlate() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					if (field.slots[i, j]) {
						// Same pattern as jelly: steelPlate above 0 marks the cell and becomes the
						// plate level, and SetSteelPlate runs before Initialize.
						if (0 < cellData.steelPlate) {
							Slot slot = GetSlot(i, j);
							if (slot.AlreadyGenerated) {
								continue;
							}

							GameObject itemGO = ContentAssistant.main.GetItem("SteelPlate");
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "SteelPlate" + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							SteelPlate steelPlate = itemGO.GetComponent<SteelPlate>();
							steelPlate.level = cellData.steelPlate;
							steelPlate.slot = slot;
							slot.SetSteelPlate(steelPlate);
							steelPlate.Initialize();
						}
					}
				}
			}
		}

		public virtual void GenerateGnomes() {
			Slot slot;
			GameObject go;

			int id = 0;
			Gnome gnomeChip = null;

			// Fragment coordinates are used as board coordinates directly, with no row flip.
			// Fragments with a negative type or no slot are skipped, so id counts only the gnomes
			// actually placed.
			if (fieldData.photoFragments != null && fieldData.photoFragments.Length > 0) {
				for (int i = 0; i < fieldData.photoFragments.Length; i++) {
					int type = fieldData.photoFragments[i].type;
					if (type < 0) {
						continue;
					}

					int startX = fieldData.photoFragments[i].x;
					int startY = fieldData.photoFragments[i].y;

					slot = GetSlot(startX, startY);
					if (slot == null) {
						continue;
					}

					go = ContentAssistant.main.GetItem("Gnome");
					go.name = "Gnome_" + type;
					gnomeChip = go.GetComponent<Gnome>();
					gnomeChip.id = id++;
					gnomeChip.startX = startX;
					gnomeChip.startY = startY;
					gnomeChip.type = type;

					var shouldRotateOnNinetyDegree = false;
					// An even type is laid out horizontally and rotated 90°: size type/2, spanning
					// size*2+2 columns. Example: type 2 gives size 1 and endX = startX + 3.
					if (type % 2 == 0) {
						gnomeChip.size = type / 2;
						gnomeChip.endX = startX + gnomeChip.size * 2 + 1;
						gnomeChip.endY = startY + gnomeChip.size;
						shouldRotateOnNinetyDegree = true;
					} else {
						// Odd types are vertical. Type 3 gives size 1, endX = startX + 1 and endY
						// = startY + 3.
						gnomeChip.size = (type - 1) / 2;
						gnomeChip.endX = startX + gnomeChip.size;
						gnomeChip.endY = startY + gnomeChip.size * 2 + 1;
					}

					gnomeChip.transform.position = slot.transform.position;
					gnomeChip.transform.parent = slot.transform;
					if (shouldRotateOnNinetyDegree) {
						// The rotated piece is moved to the slot type + 1 columns to the right.
						// That slot must exist or this throws.
						Vector3 pos = GetSlot(gnomeChip.startX + type + 1, gnomeChip.startY).transform.position;
						gnomeChip.transform.Rotate(new Vector3(0, 0, 90));
						gnomeChip.transform.position = pos;
					}

					gnomeChip.Initialize();
				}
			}
		}

		public virtual void GenerateBlocks() {
			GameObject itemGO;
			Block block;

			Slot slot;
			int level = 0;
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					slot = GetSlot(i, j);
					if (slot && slot.AlreadyGenerated) {
						continue;
					}

					// fruit is read as a ChipType, so drills, colour bottles and multi-slot blocks
					// are chosen by the fruit field and not by a separate flag.
					if ((Constants.ChipType)cellData.fruit == Constants.ChipType.BidirectionalDrill) {
						BidirectionalDrill blockChip = GetNewBidirectionalDrill(cellData);
						// SetParent with worldPositionStays false keeps the prefab's local
						// transform; the next line then moves the drill onto the slot's world
						// position.
						blockChip.transform.SetParent(slot.transform, false);
						blockChip.transform.position = slot.transform.position;
						blockChip.slot = slot;
						slot.SetBlock(blockChip);
						blockChip.Initialize();
					} else if ((Constants.ChipType)cellData.fruit == Constants.ChipType.ColorBottle) {
						var colorBottle = GetNewColorBottle(cellData);
						// The colour bottle becomes the slot's chip, whereas the drill above is
						// registered as a block.
						slot.SetChip(colorBottle);
					} else if ((Constants.ChipType)cellData.fruit == Constants.ChipType.MultiSlotBlock) {
						var multiSlotBlock = GetNewmultiSlotBlock(cellData);
						// The multi-slot block is parented and initialised with the cell's
						// boxLevel, but it is not passed to SetChip or SetBlock.
						multiSlotBlock.transform.SetParent(slot.transform, false);
						multiSlotBlock.transform.position = slot.transform.position;
						multiSlotBlock.slot = slot;
						multiSlotBlock.level = cellData.boxLevel;
						multiSlotBlock.Initialize();
					} else {
						level = cellData.boxLevel;
						// Only cells marked as full blocks go on. Mud cells and cells that already
						// hold a block are left to their own generators.
						bool exBlockFull = (!string.IsNullOrEmpty(cellData.oldBlockFull) || cellData.blockFull);
						if (!exBlockFull) {
							continue;
						}
						bool exMud = (!string.IsNullOrEmpty(cellData.oldMud) || cellData.mud > 0);
						if (exMud) {
							continue;
						}
						bool exRock = (!string.IsNullOrEmpty(cellData.oldRock));

						if (GetSlot(i, j).HasBlock()) {
							continue;
						}

						// exRock comes from the old text field and rock from the boolean. Either
						// one makes a stone block with the cell's box level and block colour.
						if (exRock || cellData.rock) {
							itemGO = ContentAssistant.main.GetItem("Stone");
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "Stone" + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							block = itemGO.GetComponent<Block>();
							block.slot = slot;
							block.level = level;
							block.color = cellData.colorBlock;
							block.Initialize();
							slot.SetBlock(block);
						} else {
							BlockChip blockChip = ContentAssistant.main.GetItem<BlockChip>("BlockChip", slot.transform.position);
							blockChip.SetPower(level);
							// A block chip wraps the chip already in the slot, so that chip can
							// come back when the block is cleared.
							Chip prevChip = slot.GetChip();

							if (prevChip != null) {
								prevChip.ParentRemove();
								blockChip.Insert(prevChip);
								prevChip.prevSlot = slot.SlotForChip;
							}

							slot.SetChip(blockChip);
						}
					}
				}
			}
			// Reshading runs once, after the whole pass.
			SlotGravity.Reshading();
		}

		public virtual void GenerateFlowerbeds() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					int fruitBox = cellData.isFruitBox ? 1 : 0;

					Slot checkSlot = GetSlot(i, j);
					if (checkSlot) {
						// A slot that already holds a block, or is already generated, is skipped
						// before the fruit box flag is looked at.
						bool hasBlock = checkSlot.HasBlock() || checkSlot.AlreadyGenerated;
						if (hasBlock) {
							continue;
						}
					}

					if (field.slots[i, j]) {
						if (0 < fruitBox) {
							Slot slot = GetSlot(i, j);

							// The prefab name joins "Flowerbed0" and the fruit number, so fruit 3
							// loads "Flowerbed03". The stored id is the fruit raised to at least
							// 0.
							GameObject itemGO = ContentAssistant.main.GetItem("Flowerbed0" + cellData.fruit);
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "Flowerbed0" + cellData.fruit + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							Flowerbed flowerbed = itemGO.GetComponent<Flowerbed>();
							slot.SetBlock(flowerbed);
							flowerbed.id = Math.Max(0, cellData.fruit);
							flowerbed.slot = slot;
							flowerbed.Initialize();
						}
					}
				}
			}
			SlotGravity.Reshading();
		}

		public virtual void GenerateWells() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					// Wells use the same skip rules as flowerbeds, but they load a single "Well"
					// item and store the fruit as id without raising it to 0.
					int well = cellData.isChipsFountainWell ? 1 : 0;

					Slot checkSlot = GetSlot(i, j);
					if (checkSlot) {
						bool hasBlock = checkSlot.HasBlock() || checkSlot.AlreadyGenerated;
						if (hasBlock) {
							continue;
						}
					}

					if (field.slots[i, j]) {
						if (0 < well) {
							Slot slot = GetSlot(i, j);

							GameObject itemGO = ContentAssistant.main.GetItem("Well");
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "Well" + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							Well well_go = itemGO.GetComponent<Well>();
							slot.SetBlock(well_go);
							well_go.id = cellData.fruit;
							well_go.slot = slot;
							well_go.Initialize();
						}
					}
				}
			}
			SlotGravity.Reshading();
		}

		public virtual void GenerateObstacles() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					// Water with an id of 10 or less is a solid obstacle. A non-passable slot also
					// turns off gravity through it.
					int water = cellData.water && cellData.id <= 10 ? 1 : 0;

					Slot checkSlot = GetSlot(i, j);
					if (checkSlot) {
						bool hasBlock = checkSlot.HasBlock() || checkSlot.AlreadyGenerated;
						if (hasBlock) {
							continue;
						}
					}

					if (field.slots[i, j]) {
						if (0 < water) {
							Slot slot = GetSlot(i, j);

							GameObject itemGO = ContentAssistant.main.GetItem("Obstacle");
							itemGO.name = "Obstacle" + "_" + i + "x" + j;
							Obstacle obs = itemGO.GetComponent<Obstacle>();
							slot.passable = cellData.whole;
							if (!slot.passable) {
								slot.gravity = false;
							}
							// The obstacle is registered with the slot only when the item has an
							// Obstacle component.
							if (obs) {
								slot.SetObstacle(obs);
							}
							itemGO.transform.position = slot.transform.position;
							itemGO.transform.parent = slot.transform;
							obs.Initialize();
						}
					}
				}
			}
			SlotGravity.Reshading();
		}

		public virtual void GenerateLizards() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					var slot = GetSlot(i, j);
					if (slot && slot.AlreadyGenerated) {
						continue;
					}

					if (field.slots[i, j]) {
						// A lizard cell can carry both kinds of hole. Each is set on the slot with
						// SetLizardHole, the extra hole second, and both take the cell's lizard
						// colour and extra-birth flag.
						if (cellData.lizardBirth) {
							GameObject itemGO = ContentAssistant.main.GetItem("LizardHole");
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "LizardHole" + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							LizardHole lh = itemGO.GetComponent<LizardHole>();
							lh.slot = slot;
							lh.color = cellData.lizardColor;
							lh.plus = cellData.lizardExtBirth;
							lh.Initialize();
							slot.SetLizardHole(lh);
						}
						if (cellData.lizardExtBirth) {
							GameObject itemGO = ContentAssistant.main.GetItem("ExtraLizardHole");
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "ExtraLizardHole" + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							ExtraLizardHole elh = itemGO.GetComponent<ExtraLizardHole>();
							elh.slot = slot;
							elh.color = cellData.lizardColor;
							elh.plus = cellData.lizardExtBirth;
							elh.Initialize();
							slot.SetLizardHole(elh);
						}
					}
				}
			}
		}

		public virtual void GenerateCollectors() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					if (field.slots[i, j]) {
						if (cellData.collector) {
							Slot slot = GetSlot(i, j);
							if (slot.AlreadyGenerated) {
								continue;
							}

							GameObject itemGO = ContentAssistant.main.GetItem("Collector");
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "Collector" + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							Collector collector = itemGO.GetComponent<Collector>();
							slot.SetCollector(collector);
							collector.slot = slot;
							collector.Initialize();
						}
					}
				}
			}
		}

		public virtual void GenerateTransporters() {
			Slot slot;
			List<int[]> transportsData = new List<int[]>();
			int i;
			int j;
			CellData cellData;
			for (i = 0; i < field.width; i++) {
				for (j = 0; j < field.height; j++) {
					cellData = GetCell(i, field.height - j - 1);
					if (field.slots[i, j] && 0 < cellData.streamNum) {
						// Each record holds the id, the stream position, a flag that is 0 when
						// streamCel is set, then x and y on the board.
						transportsData.Add(new int[] { cellData.streamNum, cellData.streamLenght, cellData.streamCel ? 0 : 1, i, j });
					}
				}
			}
			if (transportsData.Count == 0) {
				return;
			}
			// Groups cells by conveyor id and orders each group by stream position. Both are small
			// ints, so the subtraction cannot overflow.
			transportsData.Sort(delegate (int[] a, int[] b) {
				if (a[0] != b[0])
					return a[0] - b[0]; //id
				else
					return a[1] - b[1]; //pos
			});
			List<List<Transporter>> transporters = new List<List<Transporter>>();
			List<Transporter> transporter = new List<Transporter>();
			for (int idx = 0; idx < transportsData.Count; idx++) {
				// Closes the current group when the id changes. The last group is added after the
				// loop.
				if (0 < transporter.Count && transporter[0].TransportId != transportsData[idx][0]) {
					transporters.Add(transporter);
					transporter = new List<Transporter>();
				}
				slot = GetSlot(transportsData[idx][3], transportsData[idx][4]);
				// Skipping here can leave a group empty, and an empty group is not added to the
				// list below.
				if (slot.AlreadyGenerated) {
					continue;
				}
				Transporter tran = ContentAssistant.main.GetItem<Transporter>("Transporter");
				tran.TransportId = transportsData[idx][0];
				tran.slot = slot;
				// worldPositionStays false keeps the prefab's local offset under the slot.
				tran.transform.SetParent(slot.transform, false);
				slot.SetTransporter(tran);
				transporter.Add(tran);
			}
			if (0 < transporter.Count) {
				transporters.Add(transporter);
			}
			// Each conveyor becomes a ring: the last piece links back to the first, and the first
			// piece is marked Main.
			foreach (List<Transporter> tList in transporters) {
				//set node
				tList[0].Prev = tList[tList.Count - 1];
				tList[tList.Count - 1].Next = tList[0];
				tList[0].Main = true;
				// For a one-piece conveyor, both ends are the same transporter, so its Prev and
				// Next point to itself.
				for (int r = 0; r < tList.Count; r++) {
					if (0 < r)
						tList[r].Prev = tList[r - 1];
					if (r < tList.Count - 1)
						tList[r].Next = tList[r + 1];
				}
			}
			// Initialize runs only after every ring is linked.
			foreach (List<Transporter> tList in transporters) {
				foreach (Transporter t in tList) {
					t.Initialize();
				}
			}
		}

		public virtual void GenerateWalls() {
			List<Wall> walls = new List<Wall>();
			// Vertical walls sit on the right edge of column i, so the last column is skipped. A
			// border set on either neighbouring cell creates the wall.
			for (int i = 0; i < field.width - 1; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData firstCellData = GetCell(i, field.height - j - 1);
					CellData secondCellData = i + 1 > field.width - 1 ? null : GetCell(i + 1, field.height - j - 1);
					if (firstCellData.borderRight || (secondCellData != null && secondCellData.borderLeft)) {
						// Reuses a wall the slot already has and only renames and re-indexes it,
						// so a rebuild does not duplicate walls.
						if (GetSlot(i, j).HasWall(Side.Right)) {
							var wall = GetSlot(i, j).GetWall(Side.Right);
							wall.name = "Wall_V_" + i + "x" + j;
							wall.x = i;
							wall.y = j;
							walls.Add(wall);
							continue;
						}

						// The writes to position are replaced once the wall is parented: its local
						// position puts it half a spacing right of the slot centre, on the slot's
						// right edge.
						var position = GetSlot(i, j).transform.localPosition;
						GameObject go = ContentAssistant.main.GetItem("Wall", position);
						go.transform.position = position;
						go.name = "Wall_V_" + i + "x" + j;
						go.transform.parent = GetSlot(i, j).transform;
						go.transform.localPosition = new Vector3(slotOffset * 0.5f, 0, 0);
						var wallObj = go.GetComponent<Wall>();
						wallObj.x = i;
						wallObj.y = j;
						// h false marks a vertical wall, and the node scan below relies on it.
						wallObj.h = false;
						walls.Add(wallObj);
					}
				}
			}

			// Horizontal walls sit on the top edge of row j. Because of the row flip, data row
			// height - (j + 1) - 1 is the cell above.
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height - 1; j++) {
					CellData firstCellData = GetCell(i, field.height - j - 1);
					CellData secondCellData = j + 1 > field.height - 1 ? null : GetCell(i, field.height - (j + 1) - 1);
					if (firstCellData.borderUpper || (secondCellData != null && secondCellData.borderDown)) {
						if (GetSlot(i, j).HasWall(Side.Top)) {
							var wall = GetSlot(i, j).GetWall(Side.Top);
							wall.name = "Wall_H_" + i + "x" + j;
							wall.x = i;
							wall.y = j;
							walls.Add(wall);
							continue;
						}

						var position = GetSlot(i, j).transform.localPosition;
						position.y = slotOffset * 0.5f;

						// Horizontal walls are rotated -90 degrees about z. After parenting, they
						// sit half a spacing above the slot centre, on its top edge.
						GameObject go = ContentAssistant.main.GetItem("Wall", position, Quaternion.Euler(0, 0, -90), null);
						go.name = "WallWall_H_" + i + "x" + j;
						go.transform.parent = GetSlot(i, j).transform;
						go.transform.localPosition = new Vector3(0, slotOffset * 0.5f, 0);
						var wallObj = go.GetComponent<Wall>();
						wallObj.x = i;
						wallObj.y = j;
						wallObj.h = true;
						walls.Add(wallObj);
					}
				}
			}

			foreach (Wall wall in walls) {
				wall.Initialize();
			}

			// For each slot, finds the walls that meet at its corners and marks node caps where
			// two walls join. This is an O(slots × walls) scan.
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					var slot = GetSlot(i, j);
					if (!slot) {
						continue;
					}
					// Under the edge rules above: vLeft is the wall on this slot's right edge,
					// vRightLeft on its left edge, hDown on its top edge and hDownDown on its
					// bottom edge. The other eight are edges of the neighbours. For example,
					// hRightDown is the top edge of the right neighbour, and vRightDown is the
					// right edge of the slot above.
					Wall vLeft = null;
					Wall vRightLeft = null;
					Wall hDown = null;
					Wall hDownDown = null;
					Wall vDownLeft = null;
					Wall vDownRightLeft = null;
					Wall vRightDown = null;
					Wall vLeftDown = null;
					Wall hLeftDown = null;
					Wall hDownDownLeft = null;
					Wall hRightDown = null;
					Wall hRightDownDown = null;

					for (int k = 0; k < walls.Count; k++) {
						var w = walls[k];
						if (w.x == i && w.y == j && !w.h) {
							vLeft = w;
						}
						if (w.x == i - 1 && w.y == j && !w.h) {
							vRightLeft = w;
						}
						if (w.x == i && w.y == j && w.h) {
							hDown = w;
						}
						if (w.x == i && w.y == j - 1 && w.h) {
							hDownDown = w;
						}
						if (w.x == i - 1 && w.y == j + 1 && !w.h) {
							vDownLeft = w;
						}
						if (w.x == i - 1 && w.y == j - 1 && !w.h) {
							vDownRightLeft = w;
						}
						if (w.x == i && w.y == j + 1 && !w.h) {
							vRightDown = w;
						}
						if (w.x == i && w.y == j - 1 && !w.h) {
							vLeftDown = w;
						}
						if (w.x == i - 1 && w.y == j && w.h) {
							hLeftDown = w;
						}
						if (w.x == i - 1 && w.y == j - 1 && w.h) {
							hDownDownLeft = w;
						}
						if (w.x == i + 1 && w.y == j && w.h) {
							hRightDown = w;
						}
						if (w.x == i + 1 && w.y == j - 1 && w.h) {
							hRightDownDown = w;
						}
					}
					// Worked case: walls on the top edges of this slot and its right neighbour
					// meet at this slot's top-right corner, so hDown gets a top node. The same
					// pair with the left neighbour gives hDown a bottom node instead.
					if (hRightDown && hDown) {
						hDown.SetTopNode(true);
					}
					if (hRightDownDown && hDownDown) {
						hDownDown.SetTopNode(true);
					}
					if (hLeftDown && hDown) {
						hDown.SetBottomNode(true);
					}
					if (hDownDownLeft && hDownDown) {
						hDownDown.SetBottomNode(true);
					}
					// Vertical walls stacked on one line, such as this slot's right edge and the
					// right edge of the slot above, also get a node where they meet.
					if (vRightDown && vLeft) {
						vLeft.SetTopNode(true);
					}
					if (vLeftDown && vLeft) {
						vLeft.SetBottomNode(true);
					}
					if (vDownLeft && vRightLeft) {
						vRightLeft.SetTopNode(true);
					}
					if (vDownRightLeft && vRightLeft) {
						vRightLeft.SetBottomNode(true);
					}
					// A vertical and a horizontal wall that share a corner mark the vertical one.
					// A wall on the top edge gives it a top node, and a wall on the bottom edge
					// gives it a bottom node.
					if (vLeft && hDown) {
						vLeft.SetTopNode(true);
					}
					if (vLeft && hDownDown) {
						vLeft.SetBottomNode(true);
					}
					if (vRightLeft && hDown) {
						vRightLeft.SetTopNode(true);
					}
					if (vRightLeft && hDownDown) {
						vRightLeft.SetBottomNode(true);
					}
				}
			}
		}

		public virtual void GenerateChips() {
			int[,] presetChipsetMap = GetPresetMap(fieldData);
			int[,] matchChipsetMap = GetMatchMap(fieldData);

			// The loops use the level data's size and data rows j, and flip only when looking up
			// slots.
			int xBorder = fieldData.width;
			int yBorder = fieldData.height;
			int idPreset;
			Slot slot;
			bool needRepeat = false;
			for (int i = 0; i < xBorder; i++) {
				for (int j = 0; j < yBorder; j++) {
					slot = GetSlot(i, yBorder - j - 1);
					if (slot && slot.AlreadyGenerated) {
						continue;
					}
					// The preset map is indexed in data rows, but the slot is looked up with the
					// flipped row yBorder - j - 1.
					idPreset = presetChipsetMap[i, j];
					// Cells marked -3 are left to other passes. -2 asks GetRandomChipId for an id
					// that does not clash with the neighbours.
					if (idPreset != -3) {
						needRepeat = false;
						int id;
						if (idPreset == -2) {
							id = GetRandomChipId(i, j, xBorder, yBorder, matchChipsetMap);
							needRepeat = true;
						} else {
							id = idPreset;
						}

						// Applies the first matching item substitution, so a chip whose id equals
						// a fromId is built as its toId instead.
						if (ChangedItemsInfo.Count > 0)
						{
							for (int idx = 0; idx < ChangedItemsInfo.Count; ++idx)
							{
								if (id == ChangedItemsInfo[idx].fromId)
								{
									id = ChangedItemsInfo[idx].toId;
									break;
								}
							}
						}
						// The chosen id is written back so that later random picks avoid matching
						// this chip.
						matchChipsetMap[i, j] = id;
						// field.chips is filled in data-row order, not board order.
						field.chips[i, j] = id;

						// Simple chips pass through the substitution table again inside
						// GetNewSimpleChip, so chained entries such as 1 to 2 and 2 to 3 turn a 1
						// into 3.
						CreateChip(id, i, yBorder - j - 1, GetCell(i, j));
						// Chips placed straight from the level data are locked against shuffling.
						// Random ones stay shuffleable.
						if (!needRepeat && GetSlot(i, yBorder - j - 1).GetChip() != null) {
							GetSlot(i, yBorder - j - 1).GetChip().LockShuffle = true;
						}
					}
				}
			}
		}

		public virtual void GenerateHoney() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					// A yogurt value above 0 marks honey. HoneyExtension.UpdateNearHoney runs once
					// for each honey slot as it is placed, not once at the end.
					if (field.slots[i, j] && 0 < cellData.yogurt) {
						Slot slot = GetSlot(i, j);
						if (slot.AlreadyGenerated) {
							continue;
						}
						var honey = ContentAssistant.main.GetItem<HoneyAbility>("HoneyAbility");
						honey.slot = slot;
						honey.Initialize();
						slot.AddAbility<HoneyAbility>(honey, true);
						HoneyExtension.UpdateNearHoney(slot);
					}
				}
			}
		}

		public virtual void GenerateSoapBubbles() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					// Reads cells through fieldData.GetCell rather than this class's GetCell, and
					// does not check AlreadyGenerated. The bubble is attached to the slot's chip,
					// so it depends on GenerateChips having placed one.
					var cellData = fieldData.GetCell(i, field.height - j - 1);
					if (field.slots[i, j] && cellData.SoapBubble) {
						var slot = GetSlot(i, j);
						var soapBubble = ContentAssistant.main.GetItem<SoapBubbleAbility>("SoapBubbleAbility");
						soapBubble.Initialize();
						slot.GetChip().AddAbility<SoapBubbleAbility>(soapBubble, true);
					}
				}
			}
		}

		public virtual void GeneratePortals() {
			GameObject itemGO;
			Portal portal;

			List<Portal> portals = new List<Portal>();
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					// Any non-zero rabbitHole marks a portal, and its value becomes the portal id.
					if (field.slots[i, j] && 0 != cellData.rabbitHole) {
						Slot slot = GetSlot(i, j);
						if (slot.AlreadyGenerated) {
							continue;
						}
						itemGO = ContentAssistant.main.GetItem("Portal");
						itemGO.name = "Portal" + "_" + i + "x" + j;
						itemGO.transform.position = slot.transform.position;
						itemGO.transform.SetParent(slot.transform);
						portal = itemGO.GetComponent<Portal>();
						slot.SetPortal(portal);
						portal.slot = slot;
						portal.id = cellData.rabbitHole;
						portals.Add(portal);
					}
				}
			}

			foreach (Portal portalA in portals) {
				foreach (Portal portalB in portals) {
					// Holes pair by opposite ids, so 3 links with -3. Each portal keeps the last
					// partner found while the inner loop runs.
					if (portalA.id == -portalB.id) {
						portalA.Connected = portalB;
						portalB.Connected = portalA;
						break;
					}
				}
			}

			// Portals are initialised only after the pairing loop has run.
			foreach (Portal p in portals) {
				p.Initialize();
			}
		}

		public virtual void GenerateGround() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					var cellData = GetCell(i, field.height - j - 1);
					if (field.slots[i, j]) {
						if (!string.IsNullOrEmpty(cellData.oldMud) || cellData.mud > 0) {
							// A cell with an old rock marker is skipped here even when it also has
							// mud.
							if (!string.IsNullOrEmpty(cellData.oldRock)) {
								continue;
							}

							var power = GetGroundLockPower(cellData);

							var slot = GetSlot(i, j);
							if (slot.AlreadyGenerated) {
								continue;
							}

							var groundComposite = GetNewGroundComposite(power);

							// Either old bomb marker, or a mud level together with a bomb power,
							// puts a bomb inside the ground. For example, bombPower 3 gives a bomb
							// of radius 2.
							if ((cellData.oldMud == "GROUND_WITH_BOMB") || (cellData.oldMud == "GROUND_WITH_FIRECRACKER")
								|| (cellData.mud > 0 && cellData.bombPower > 0)) {
								// bombPower is stored as radius + 1, and GetNewBombByRadius clamps
								// to 0–3 with a log line.
								Bomb bomb = GetNewBombByRadius(slot.transform.position, cellData.bombPower - 1);

								ChipContent bombContent = ContentAssistant.main.GetItem<ChipContent>("ChipContent", slot.transform.position);
								bombContent.SetContent(bomb);

								groundComposite.AddContent(bombContent);
							} else {
								// Without a bomb, the diamond markers in oldMud decide the coins,
								// and cellData.coins is used only when neither marker is present.
								bool containsDiamond = cellData.oldMud.IndexOf("DIAMONDS") != -1;
								// DOUBLE_DIAMONDS also contains DIAMONDS, so it is checked first
								// and yields 2 coins.
								bool containsDoubleDiamond = cellData.oldMud.IndexOf("DOUBLE_DIAMONDS") != -1;
								if (containsDoubleDiamond) {
									var coin = ContentAssistant.main.GetItem<CoinContent>("CoinContent", slot.transform.position);
									coin.Initialize(2);
									groundComposite.AddContent(coin);
								} else if (containsDiamond) {
									var coin = ContentAssistant.main.GetItem<CoinContent>("CoinContent", slot.transform.position);
									coin.Initialize(1);
									groundComposite.AddContent(coin);
								} else if (0 < cellData.coins) {
									var addCoin = ContentAssistant.main.GetItem<CoinContent>("CoinContent", slot.transform.position);
									addCoin.Initialize(cellData.coins);
									groundComposite.AddContent(addCoin);
								}
							}

							slot.SetChip(groundComposite);
						}
					}
				}
			}
		}

		public void GeneratePlateFruits() {
			Slot slot;
			CellData cellData;
			PlateFruits plateFruits;
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					cellData = GetCell(i, field.height - j - 1);
					slot = GetSlot(i, j);

					if (slot && slot.AlreadyGenerated) {
						continue;
					}
					// A plate fruit needs cell id 1028 and a positive hp. It is set as the slot's
					// chip and then initialised.
					if (cellData.id == 1028 && 0 < cellData.hp) {
						plateFruits = GetNewPlateFruits();
						slot.SetChip(plateFruits);
						plateFruits.Initialize();
					}
				}
			}
		}

		private int GetGroundLockPower(CellData data) {
			// Example: mud 3 with no marker gives 2, while mud 0 with no marker keeps the starting
			// value 1.
			var power = 1;
			if (data.mud > 0) {
				// Mud level n gives lock power n - 1. The old text markers DOUBLE_STONES and
				// STONES then override it with 2 and 1.
				power = (data.mud - 1);
			}
			if (data.oldMud.IndexOf("DOUBLE_STONES") != -1) {
				power = 2;
			} else if (data.oldMud.IndexOf("STONES") != -1) {
				power = 1;
			}
			return power;
		}

		public virtual void GenerateBottles() {
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					int ladyBug;
					CellData cellData = GetCell(i, field.height - j - 1);
					// Cells with honey never get an auto feeder.
					if (0 < cellData.yogurt) {
						ladyBug = 0;
					} else {
						ladyBug = cellData.ladyBug;
					}

					Slot checkSlot = GetSlot(i, j);
					if (checkSlot) {
						bool hasBlock = checkSlot.HasBlock() || checkSlot.AlreadyGenerated;
						if (hasBlock) {
							continue;
						}
					}

					if (field.slots[i, j]) {
						if (0 < ladyBug) {
							Slot slot = GetSlot(i, j);

							GameObject itemGO = ContentAssistant.main.GetItem("AutoFeeder");
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "AutoFeeder" + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							AutoFeeder withFood = itemGO.GetComponent<AutoFeeder>();
							slot.SetChip(withFood);
							// The feeder is set as the slot's chip first. Then its parentSlot is
							// pointed at the slot, its level becomes ladyBug, and Initialize
							// receives the whole cell.
							withFood.parentSlot.slot = slot;
							withFood.level = ladyBug;
							withFood.Initialize(cellData);
						}
					}
				}
			}
			SlotGravity.Reshading();
		}

		public void GenerateStatues() {
			CellData cell;
			var width = fieldData.width;
			var height = fieldData.height;
			var randomType = Random.Range(0, 3);
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					// Reads data rows directly and flips only for the slot lookup. Ids 1022, 1023
					// and 1024 give fox, elephant and turtle statues with the cell's hp; other ids
					// give nothing.
					cell = GetCell(i, j);
					StatueChip statue = null;
					var slot = GetSlot(i, height - j - 1);
					if (slot && slot.AlreadyGenerated) {
						continue;
					}
					if (cell.id == 1022) {
						statue = GetNewFoxStatueChip(cell.hp, new Vector3(0, 2f, 0));
					} else if (cell.id == 1023) {
						statue = GetNewElephantStatueChip(cell.hp, new Vector3(0, 2f, 0));
					} else if (cell.id == 1024) {
						statue = GetNewTurtleStatueChip(cell.hp, new Vector3(0, 2f, 0));
					}

					if (statue != null) {
						slot.SetChip(statue);
					}
				}
			}
		}

		void GenerateHazelnut() {
			CellData cell;
			var width = fieldData.width;
			var height = fieldData.height;

			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					// Cells with id 1030 get a hazelnut whose level is the cell's hp and whose
					// locks come from the cell, placed without an AlreadyGenerated check.
					cell = fieldData.GetCell(i, j);

					Hazelnut hazelnut = null;

					if (cell.id == 1030) {
						hazelnut = GetNewHazelnut(cell.hp, cell.locks, new Vector3(0, 2f, 0));

						if (hazelnut != null) {
							var slot = GetSlot(i, height - j - 1);
							slot.SetChip(hazelnut);
						}
					}
				}
			}
		}

		public virtual void GenerateColorBox() {
			GameObject itemGO;
			ColorBox colorBox;

			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					CellData cellData = GetCell(i, field.height - j - 1);
					if (field.slots[i, j]) {
						// A colorBoxTarget of 0 or more marks a colour box, with that value as its
						// target and colorBoxLevel as its level. Negative values mean no box.
						if (0 <= cellData.colorBoxTarget) {
							Slot slot = GetSlot(i, j);
							if (slot.AlreadyGenerated) {
								continue;
							}

							itemGO = ContentAssistant.main.GetItem("ColorBox");
							itemGO.transform.position = slot.transform.position;
							itemGO.name = "ColorBox" + "_" + i + "x" + j;
							itemGO.transform.parent = slot.transform;
							colorBox = itemGO.GetComponent<ColorBox>();
							colorBox.Init(cellData.colorBoxTarget, cellData.colorBoxLevel);
							// Like a block chip, the colour box takes the existing chip inside it
							// and keeps the slot as that chip's prevSlot.
							Chip prevChip = slot.GetChip();

							if (prevChip != null) {
								prevChip.ParentRemove();
								colorBox.Insert(prevChip);
								prevChip.prevSlot = slot.SlotForChip;
							}

							slot.SetChip(colorBox);
						}
					}
				}
			}
		}

		public void GenerateExplodingBox() {
			Slot slot;
			CellData cellData;
			ExplodingBox explodingBox;
			for (int i = 0; i < field.width; i++) {
				for (int j = 0; j < field.height; j++) {
					cellData = GetCell(i, field.height - j - 1);
					slot = GetSlot(i, j);

					if (slot && slot.AlreadyGenerated) {
						continue;
					}
					// Cell id 1039 with a positive hp gives an exploding box, initialised with the
					// cell's explodingBoxColors values.
					if (cellData.id == 1039 && 0 < cellData.hp) {
						explodingBox = GetNewExplodingBox();
						slot.SetChip(explodingBox);
						explodingBox.Initialize(cellData.explodingBoxColors.values);
					}
				}
			}
		}

		public Chip GetNewRandomChip(int x, int y, Vector3 position, IChipset chipset = null) {
			if (chipset == null) {
				// A null chipset means the shared one that CreateField installed.
				chipset = ChipSet.GetChipset();
			}
			int id = chipset.GetRandomChipId();

			// Only the ids listed here get a chip. Any other id from the chipset returns null and
			// nothing is placed. The branches for ids below 12 put the chip in the slot
			// themselves, while the 10xx branches build it and set it explicitly.
			if (id < 6) {
				return GetNewSimpleChip(x, y, position, id);
			} else if (id == 10) {
				return GetNewSimpleChip(x, y, position, id);
			} else if (id == 6) {
				return GetNewAcorn(x, y, position);
			} else if (id == 7) {
				return GetNewJuice(x, y, position);
			} else if (id == 11) {
				// A firework takes a second draw, a simple chip id, as its colour.
				int corn = chipset.GetRandomSimpleChipId();
				return GetNewFirework(x, y, position, corn);
			}

			else if (id == 1003) {
				var slot = GetSlot(x, y);
				var iceMushroom = GetNewIceMushroom(null, slot.transform.position);
				slot.SetChip(iceMushroom);
				return iceMushroom;
			} else if (id == 1004) {
				var slot = GetSlot(x, y);
				var iceCh = GetNewIceChestnut(null, slot.transform.position);
				slot.SetChip(iceCh);
				return iceCh;
			} else if (id == 1006) {
				var slot = GetSlot(x, y);
				var sH = GetNewSantaHat(null, slot.transform.position);
				slot.SetChip(sH);
				return sH;
			} else if (id == 1036) {
				var slot = GetSlot(x, y);
				var heart = GetNewHeartDrop(slot.transform.position);
				slot.SetChip(heart);
				return heart;
			} else if (id == 1007) {
				var slot = GetSlot(x, y);
				var sFl = GetNewSnowflake(null, slot.transform.position);
				slot.SetChip(sFl);
				return sFl;
			} else if (id == 1010) {
				var color = chipset.GetRandomSimpleChipId();
				var slot = GetSlot(x, y);
				var drRo = GetNewDragonRocket(color, slot.transform.position);
				slot.SetChip(drRo);
				return drRo;
			} else if (id == 1011) {
				var slot = GetSlot(x, y);
				// Ice bombs made here use a fixed hp of 2 and a move delay of 3, unlike
				// CreateChip, which reads both from the cell.
				var iceBomb = GetNewIceBomb(2, 3, slot.transform.position);
				slot.SetChip(iceBomb);
				return iceBomb;
			} else if (id == 1027) {
				var slot = GetSlot(x, y);
				// Picks a colour uniformly from the level's fruit list, ignoring the fruit
				// weights.
				var colorId = this.fieldData.fruits[Random.Range(0, this.fieldData.fruits.Length)].num;
				var umbrella = GetNewColoredUmbrella(2, colorId, 0, slot.transform.position);
				slot.SetChip(umbrella);
				return umbrella;
			} else if (id == 1030) {
				var slot = GetSlot(x, y);
				// The start level is clamped to 1 to 3: start level 0 gives 1, and start level 5
				// gives 3.
				var hazelnut = GetNewHazelnut(Mathf.Clamp(fieldData.hazelnutSettings.startLevel, 1, 3), 0, slot.transform.position);
				slot.SetChip(hazelnut);
				return hazelnut;
			}
			return null;
		}

		public Chip GetNewSimpleChip(int x, int y, Vector3 position, int id, int lockPow = 0, int shellPow = 0, bool dontSet = false) {
			var nid = id;
			if (ChangedItemsInfo.Count > 0)
			{
				// This loop reuses nid as its counter, so after it runs nid no longer holds the
				// incoming id. Only id is used below.
				for (nid = 0; nid < ChangedItemsInfo.Count; ++nid)
				{
					if (id == ChangedItemsInfo[nid].fromId)
					{
						id = ChangedItemsInfo[nid].toId;
						break;
					}
				}
			}

			GameObject itemGO;
			// Id 10 maps to SimpleChipNames[6] and id 8 maps to [7]. Every other id indexes the
			// table directly, so it must lie inside the table's bounds.
			if (id == 10) {
				itemGO = ContentAssistant.main.GetItem(Constants.SimpleChipNames[6]);
			} else if (id == 8) {
				itemGO = ContentAssistant.main.GetItem(Constants.SimpleChipNames[7]);
			} else {
				itemGO = ContentAssistant.main.GetItem(Constants.SimpleChipNames[id]);
			}
			itemGO.transform.position = position;
			itemGO.name = "Chip_" + id;
			// An id 6 instance is named Chip_10.
			if (id == 6) {
				itemGO.name = "Chip_" + 10;
			}
			Chip chip = itemGO.GetComponent<Chip>();
			// Id 10 chips are locked against shuffling wherever they are created.
			if (id == 10) {
				chip.LockShuffle = true;
			}

			if (!dontSet) {
				GetSlot(x, y).SetChip(chip);
			}

			// Ice is added before the lock, so a chip asked for both gets its IceAbility first.
			if (0 < shellPow) {
				var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
				iceAbility.SetPower(shellPow);
				chip.AddAbility<IceAbility>(iceAbility, true);
			}

			if (0 < lockPow) {
				var lockAbility = GetNewLock(lockPow);
				chip.AddAbility<LockAbility>(lockAbility, true);
			}
			return chip;
		}

		public Chip GetNewEmptyChip(int x, int y, Vector3 position) {
			GameObject itemGO = ContentAssistant.main.GetItem("EmptyChip");
			itemGO.transform.position = position;
			itemGO.name = "EmptyChip";
			Chip chip = itemGO.GetComponent<Chip>();

			// The empty chip is placed in its slot with no option to skip that step.
			GetSlot(x, y).SetChip(chip);
			return chip;
		}

		/// <summary>
		/// Juice accepts a lock power but no ice.
		/// </summary>
		public Chip GetNewJuice(int x, int y, Vector3 position, int lockPow = 0, bool dontSet = false) {
			GameObject itemGO = ContentAssistant.main.GetItem("JuiceChip");
			itemGO.transform.position = position;
			itemGO.name = "JuiceChip";
			Chip chip = itemGO.GetComponent<Chip>();

			if (!dontSet) {
				GetSlot(x, y).SetChip(chip);
			}

			if (0 < lockPow) {
				var lockAbility = GetNewLock(lockPow);
				chip.AddAbility<LockAbility>(lockAbility, true);
			}
			return chip;
		}

		public Chip GetNewCap(int x, int y, Vector3 position, int freeMoves, int lockPow = 0, int shellPow = 0, bool setSlot = true) {
			CapChip chip = ContentAssistant.main.GetItem<CapChip>("Cap", position);
			chip.name = "Cap";
			chip.SetMoveCount(freeMoves);
			// setSlot true places the cap, which is the reverse of the dontSet flags on the other
			// factories.
			if (setSlot) {
				GetSlot(x, y).SetChip(chip);
			}

			if (0 < shellPow) {
				var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
				iceAbility.SetPower(shellPow);
				chip.AddAbility<IceAbility>(iceAbility, true);
			}

			if (0 < lockPow) {
				var lockAbility = GetNewLock(lockPow);
				chip.AddAbility<LockAbility>(lockAbility, true);
			}
			return chip;
		}

		public Chip GetNewAcorn(int x, int y, Vector3 position, int lockPow = 0, int shellPow = 0, bool setSlot = true) {
			GameObject itemGO = ContentAssistant.main.GetItem("AcornChip");
			itemGO.transform.position = position;
			itemGO.name = "AcornChip";
			Chip chip = itemGO.GetComponent<Chip>();

			if (setSlot) {
				GetSlot(x, y).SetChip(chip);
			}

			if (0 < shellPow) {
				var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
				iceAbility.SetPower(shellPow);
				chip.AddAbility<IceAbility>(iceAbility, true);
			}

			if (0 < lockPow) {
				var lockAbility = GetNewLock(lockPow);
				chip.AddAbility<LockAbility>(lockAbility, true);
			}
			return chip;
		}

		public Chip GetNewLizard(int x, int y, Vector3 position, int id) {
			// The item name adds the id to "Lizard", so id 2 loads "Lizard2".
			GameObject itemGO = ContentAssistant.main.GetItem("Lizard" + id);
			itemGO.transform.position = position;
			itemGO.name = "Lizard" + id;
			Chip chip = itemGO.GetComponent<Chip>();
			GetSlot(x, y).SetChip(chip);

			return chip;
		}

		public LockAbility GetNewLock(int lockPow) {
			LockAbility lockAbility = ContentAssistant.main.GetItem<LockAbility>("LockAbility");
			lockAbility.Initialize(lockPow);
			return lockAbility;
		}

		public Chip GetNewFirework(int x, int y, Vector3 position, int id) {
			Slot slot = GetSlot(x, y);
			GameObject itemGO = ContentAssistant.main.GetItem("Firework");
			// Parented to the slot first; the world position is then set to position. Firework.Id
			// takes the colour passed in.
			itemGO.transform.SetParent(slot.transform, false);
			itemGO.transform.position = position;
			itemGO.name = "Firework";
			Chip chip = itemGO.GetComponent<Chip>();
			slot.SetChip(chip);

			Firework firework = itemGO.GetComponent<Firework>();
			firework.Id = id;
			firework.Initialize();

			return chip;
		}

		private Lawnmower GetNewLawnmower(CellData cellData, Vector3 position) {
			Lawnmower lawnmower = ContentAssistant.main.GetItem<Lawnmower>("Lawnmower", position);
			lawnmower.name = "Lawnmower";
			lawnmower.Initialize(cellData);
			return lawnmower;
		}

		private BidirectionalDrill GetNewBidirectionalDrill(CellData cellData) {
			// Copies the fruit as the drill colour and the cell's lawnmower fields as target
			// colour, activation count, speed and facing. The direction int is cast to
			// MoveDirection.
			var itemGO = ContentAssistant.main.GetItem("BidirectionalDrill");
			itemGO.name = "BidirectionalDrill";
			var lawnmower = itemGO.GetComponent<BidirectionalDrill>();
			lawnmower.color = cellData.fruit;
			lawnmower.targetColor = cellData.lawnmowerTargetColor;
			lawnmower.activateCount = cellData.lawnmowerBottleCount;
			lawnmower.speed = cellData.lawnmowerSpeed;
			lawnmower.viewDirection = (MoveDirection)cellData.lawnmowerDirection;
			return lawnmower;
		}

		public ColorBottle GetNewColorBottle(CellData data) {
			var colored = ContentAssistant.main.GetItem<ColorBottle>("ColorBottle");
			colored.name = "ColorBottle";

			colored.Initialize(data);
			return colored;
		}

		public IceMushroom GetNewIceMushroom(CellData data, Vector3 position) {
			IceMushroom iceMushroom = ContentAssistant.main.GetItem<IceMushroom>("IceMushroom", position);
			iceMushroom.name = "IceMushroom";

			return iceMushroom;
		}

		/// <summary>
		/// This factory and those after it load a named item through ContentAssistant and rename
		/// the instance to match, and several call the item's own Initialize. None of them puts the
		/// item into a slot, so callers follow with SetChip.
		/// </summary>
		public SantaHat GetNewSantaHat(CellData data, Vector3 position) {
			SantaHat santaHat = ContentAssistant.main.GetItem<SantaHat>("SantaHat", position);
			santaHat.name = "SantaHat";
			santaHat.Initialize(data);
			return santaHat;
		}

		public Snowflake GetNewSnowflake(CellData data, Vector3 position) {
			Snowflake snowflake = ContentAssistant.main.GetItem<Snowflake>("Snowflake", position);
			snowflake.name = "Snowflake";
			snowflake.Initialize(data);
			return snowflake;
		}

		public ColorBall GetNewColorBall(CellData data, Vector3 position) {
			ColorBall colorBall = ContentAssistant.main.GetItem<ColorBall>("ColorBall", position);
			colorBall.name = "ColorBall";
			colorBall.Initialize(data);
			return colorBall;
		}

		public ToyBox GetNewToyBox(CellData data, Vector3 position) {
			ToyBox toyBox = ContentAssistant.main.GetItem<ToyBox>("ToyBox", position);
			toyBox.name = "ToyBox";
			toyBox.Initialize(data);
			return toyBox;
		}

		public ToyBox GetNewToyBoxBear(CellData data, Vector3 position) {
			ToyBox toyBox = ContentAssistant.main.GetItem<ToyBox>("ToyBoxBear", position);
			toyBox.name = "ToyBoxBear";
			toyBox.Initialize(data);
			return toyBox;
		}

		public DragonRocket GetNewDragonRocket(int colorId, Vector3 position) {
			var dr = ContentAssistant.main.GetItem<DragonRocket>("DragonRocket", position);
			dr.name = "DragonRocket";
			dr.Initialize(colorId);
			return dr;
		}

		public IceBomb GetNewIceBomb(int hp, int moveDelay, Vector3 position) {
			var ib = ContentAssistant.main.GetItem<IceBomb>("IceBomb", position);
			ib.name = "IceBomb";
			ib.Initialize(hp, moveDelay);
			return ib;
		}

		public HeartBox GetNewHeartBox(int hp, Vector3 position) {
			var ib = ContentAssistant.main.GetItem<HeartBox>("HeartBox", position);
			ib.name = "HeartBox";
			ib.Initialize(hp);
			return ib;
		}

		public StatueChip GetNewFoxStatueChip(int hp, Vector3 position) {
			var sc = ContentAssistant.main.GetItem<StatueChip>("FoxStatue", position);
			sc.name = "FoxStatue";
			sc.Initialize(hp);
			return sc;
		}

		public StatueChip GetNewElephantStatueChip(int hp, Vector3 position) {
			var sc = ContentAssistant.main.GetItem<StatueChip>("ElephantStatue", position);
			sc.name = "ElephantStatue";
			sc.Initialize(hp);
			return sc;
		}

		public StatueChip GetNewTurtleStatueChip(int hp, Vector3 position) {
			var sc = ContentAssistant.main.GetItem<StatueChip>("TurtleStatue", position);
			sc.name = "TurtleStatue";
			sc.Initialize(hp);
			return sc;
		}

		public WaterNomadChip GetNewWhaleKillerChip(int hp, int color, Vector3 position) {
			var wnc = ContentAssistant.main.GetItem<WaterNomadChip>("Nomad_WhaleKiller", position);
			wnc.name = "Nomad_WhaleKiller";
			wnc.Initialize(hp, color);
			return wnc;
		}

		public EasterEgg GetNewEasterEgg(int colorId, Vector3 position) {
			var egg = ContentAssistant.main.GetItem<EasterEgg>("EasterEgg", position);
			egg.name = "EasterEgg";
			egg.Initialize(colorId);
			return egg;
		}

		public Panther GetNewPanther(Vector3 position) {
			var panther = ContentAssistant.main.GetItem<Panther>("Panther", position);
			panther.name = "Panther";
			return panther;
		}

		public Kangaroo GetNewKangaroo(Vector3 position) {
			var kangaroo = ContentAssistant.main.GetItem<Kangaroo>("Kangaroo", position);
			kangaroo.name = "Kangaroo";
			return kangaroo;
		}
		public HiddenAnimalBlockChip GetNewHiddenAnimalBlockChip(Vector3 position) {
			var ha = ContentAssistant.main.GetItem<HiddenAnimalBlockChip>("HiddenAnimalBlockChip", position);
			ha.name = "HiddenAnimalBlockChip";
			return ha;
		}

		public HiddenAnimalNYBlockChip GetNewHiddenAnimalNYBlockChip(Vector3 position) {
			var ha = ContentAssistant.main.GetItem<HiddenAnimalNYBlockChip>("HiddenAnimalNYBlockChip", position);
			ha.name = "HiddenAnimalNYBlockChip";
			return ha;
		}

		public Pumpkin GetNewPumpkin(CellData data) {
			Pumpkin pumpkin = ContentAssistant.main.GetItem<Pumpkin>("Pumpkin");
			pumpkin.name = "Pumpkin";
			pumpkin.Initialize(data);
			return pumpkin;
		}

		/// <summary>
		/// An ice chestnut is an acorn chip that carries an IceChestnutAbility, not a separate chip
		/// type.
		/// </summary>
		public Chip GetNewIceChestnut(CellData data, Vector3 position) {
			var icec = ContentAssistant.main.GetItem<IceChestnutAbility>("IceChestnut");
			var chip = ContentAssistant.main.GetItem<Chip>("AcornChip", position);
			chip.name = "AcornChip";
			chip.AddAbility<IceChestnutAbility>(icec, true);
			return chip;
		}

		public ColoredItem GetNewColoredItem(Vector3 position, CellData data) {
			ColoredItem cI = ContentAssistant.main.GetItem<ColoredItem>("ColoredItem");
			cI.name = "ColoredItem";
			cI.Initialize(data);
			return cI;
		}

		public RiddleBox GetRiddleBox(CellData memento) {
			RiddleBox rb = ContentAssistant.main.GetItem<RiddleBox>("RiddleBox");
			rb.name = "RiddleBox";
			rb.Initialize(memento);
			return rb;
		}

		public ChipShooter GetChipShooter(Vector3 position) {
			ChipShooter cs = ContentAssistant.main.GetItem<ChipShooter>("ChipShooter", position);
			cs.name = "ChipShooter";
			return cs;
		}

		public SoapBubblesBottle GetSoapBubblesBottle(Vector3 position, int soapBubbleSpawnCount) {
			SoapBubblesBottle sB = ContentAssistant.main.GetItem<SoapBubblesBottle>("SoapBubblesBottle", position);
			sB.name = "SoapBubblesBottle";
			sB.soapBubbleSpawnCount = soapBubbleSpawnCount;
			return sB;
		}

		public HeartDrop GetNewHeartDrop(Vector3 position) {
			var heart = ContentAssistant.main.GetItem<HeartDrop>("HeartDrop", position);
			heart.name = "HeartDrop";
			return heart;
		}

		private MultiBlock GetNewmultiSlotBlock(CellData cellData) {
			GameObject itemGO = ContentAssistant.main.GetItem("MultiSlotBlock");
			itemGO.name = "MultiSlotBlock";
			MultiBlock multiSlotBlock = itemGO.GetComponent<MultiBlock>();
			// The block's size comes from the cell's width and height fields.
			multiSlotBlock.width = cellData.width;
			multiSlotBlock.height = cellData.height;
			return multiSlotBlock;
		}

		private GroundComposite GetNewGroundComposite(int power) {
			var groundComposite = ContentAssistant.main.GetItem<GroundComposite>("GroundComposite");
			groundComposite.name = "GroundComposite";
			// The power comes from GetGroundLockPower when GenerateGround calls this.
			groundComposite.Initialize(power);
			return groundComposite;
		}

		public PlateFruits GetNewPlateFruits() {
			var plateFruits = ContentAssistant.main.GetItem<PlateFruits>("PlateFruits");
			plateFruits.name = "PlateFruits";
			return plateFruits;
		}

		public ExplodingBox GetNewExplodingBox() {
			var explodingBox = ContentAssistant.main.GetItem<ExplodingBox>("ExplodingBox");
			explodingBox.name = "ExplodingBox";
			return explodingBox;
		}

		public Bomb GetNewBombByRadius(Vector3 position, int radius) {
			// Bad radii are logged, then clamped into the four bomb sizes.
			if (0 > radius || radius > 3) {
				Debug.Log("Invalid bomb radius: " + radius);
			}
			// Example: radius 5 is logged and built as radius 3, and radius -1 becomes 0.
			radius = Math.Clamp(radius, 0, 3);
			Bomb bomb = ContentAssistant.main.GetItem<Bomb>(Constants.BombNames[radius], position);
			bomb.name = Constants.BombNames[radius];
			return bomb;
		}

		/// <summary>
		/// Same radius clamp as the overload above, but this one builds a plain chip, can place it
		/// in the slot, and adds ice and lock in the same order as GetNewSimpleChip.
		/// </summary>
		public Chip GetNewBombByRadius(int x, int y, Vector3 position, int radius, int lockPow = 0, int shellPow = 0, bool dontSet = false) {
			if (0 > radius || radius > 3) {
				Debug.Log("Invalid bomb radius: " + radius);
			}
			radius = Math.Clamp(radius, 0, 3);
			GameObject itemGO = ContentAssistant.main.GetItem(Constants.BombNames[radius]);
			itemGO.transform.position = position;
			itemGO.name = Constants.BombNames[radius];
			Chip chip = itemGO.GetComponent<Chip>();
			if (!dontSet) {
				GetSlot(x, y).SetChip(chip);
			}

			if (0 < shellPow) {
				var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
				iceAbility.SetPower(shellPow);
				chip.AddAbility<IceAbility>(iceAbility, true);
			}

			if (0 < lockPow) {
				var lockAbility = GetNewLock(lockPow);
				chip.AddAbility<LockAbility>(lockAbility, true);
			}

			return chip;
		}

		public Chip GetNewSwapRocket(int x, int y, Vector3 position) {
			GameObject itemGO = ContentAssistant.main.GetItem("SwapRocket");
			itemGO.transform.position = position;
			itemGO.name = "SwapRocket";
			Chip chip = itemGO.GetComponent<Chip>();
			GetSlot(x, y).SetChip(chip);
			return chip;
		}

		public Chip GetNewRainbow(int x, int y, Vector3 position, bool dontSet = false, int shellPow = 0) {
			var itemGO = ContentAssistant.main.GetItem("Rainbow", position);
			itemGO.transform.position = position;
			itemGO.name = "Rainbow";
			var chip = itemGO.GetComponent<Chip>();
			if (!dontSet) {
				GetSlot(x, y).SetChip(chip);
			}

			if (0 < shellPow) {
				var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
				iceAbility.SetPower(shellPow);
				chip.AddAbility<IceAbility>(iceAbility, true);
			}
			return chip;
		}

		public FireworkBox GetNewFireworkBox(Vector3 position) {
			FireworkBox fireworkBox = ContentAssistant.main.GetItem<FireworkBox>("FireworkBox", position);
			fireworkBox.name = "FireworkBox";
			return fireworkBox;
		}

		public ColoredUmbrella GetNewColoredUmbrella(int level, int color, int locks, Vector3 position) {
			ColoredUmbrella umbrella = ContentAssistant.main.GetItem<ColoredUmbrella>("ColoredUmbrella", position);
			umbrella.name = "ColoredUmbrella";
			umbrella.Initialize(level, color);
			if (0 < locks) {
				var lockAbility = GetNewLock(locks);
				umbrella.AddAbility<LockAbility>(lockAbility, true);
			}
			return umbrella;
		}

		public Hazelnut GetNewHazelnut(int level, int locks, Vector3 position) {
			var hazelnut = ContentAssistant.main.GetItem<Hazelnut>("HazelnutChip", position);
			hazelnut.name = "HazelnutChip";
			hazelnut.Initialize(level);
			if (0 < locks) {
				var lockAbility = GetNewLock(locks);
				hazelnut.AddAbility<LockAbility>(lockAbility, true);
			}
			return hazelnut;
		}

		public ColorBox GetNewColorBox(int level, int color, int locks, Vector3 position) {
			ColorBox colorBox = ContentAssistant.main.GetItem<ColorBox>("ColorBox", position);
			colorBox.name = "ColorBox";
			colorBox.Init(color, level);
			if (0 < locks) {
				var lockAbility = GetNewLock(locks);
				colorBox.AddAbility<LockAbility>(lockAbility, true);
			}
			return colorBox;
		}

		public Chip AddPowerup(int x, int y, int radius, int lockPow = 0, int shellPow = 0) {
			Slot slot = GetSlot(x, y);
			if (slot == null)
				return null;

			// The old chip is hidden, not destroyed, before the bomb is set on the same slot.
			if (slot.GetChip()) {
				slot.GetChip().HideChip();
			}

			// Uses the slot's own x and y, which match the requested coordinates once GetSlot has
			// found it.
			return GetNewBombByRadius(slot.x, slot.y, slot.transform.position, radius, lockPow, shellPow);
		}

		public Chip ReplaceRandomChipToPowerup(int radius, bool simple = true) {
			// Only plain chips with no powerup, which the game logic allows to be replaced, are
			// candidates.
			Slot target = GetRandomSlotToReplaceChip(simple, new Predicate<Slot>(s => s.GetChip() && s.GetChip().powerup == Chip.PowerupType.None && SessionAssistant.logic.CanReplaceItem(s.GetChip().id)));
			if (target != null) {
				// The replacement bomb gets no lock and no ice.
				return AddPowerup(target.x, target.y, radius);
			}
			return null;
		}

		public Chip ReplaceRandomChipToSwapRocket() {
			Slot target = GetRandomSlotToReplaceChip(true, new Predicate<Slot>(s => s.GetChip() && s.GetChip().powerup == Chip.PowerupType.None && SessionAssistant.logic.CanReplaceItem(s.GetChip().id)), false);
			// The swap rocket is built only when the chosen slot still has a chip, which is then
			// hidden.
			if (target && target.GetChip()) {
				target.GetChip().HideChip();
				return GetNewSwapRocket(target.x, target.y, target.transform.position);
			}
			return null;
		}

		public Chip ReplaceRandomChipToRainbow() {
			Slot target = GetRandomSlotToReplaceChip(true, new Predicate<Slot>(s => s.GetChip() && s.GetChip().powerup == Chip.PowerupType.None && SessionAssistant.logic.CanReplaceItem(s.GetChip().id)), false);
			if (target != null) {
				target.GetChip().HideChip();
				return GetNewRainbow(target.x, target.y, target.transform.position);
			}
			return null;
		}

		public void GetSlots(Predicate<Slot> condition, ref List<Slot> slotList) {
			// Matches are appended to the list the caller passes, which is not cleared first. A
			// null condition throws ArgumentNullException.
			if (condition != null) {
				for (int i = 0; i < allSlots.Count; i++) {
					if (condition(allSlots[i])) {
						slotList.Add(allSlots[i]);
					}
				}
			} else {
				throw new ArgumentNullException();
			}
		}

		public Slot GetRandomSlotToReplaceChip(bool simple, Predicate<Slot> slotCondition = null, bool withoutTransporters = false, bool swapPotencial = false, Predicate<Slot> swapCondition = null) {
			int index;
			Slot slot;
			// IDs holds the indices into allSlots that have not been tried yet.
			List<int> IDs = Enumerable.Range(0, allSlots.Count).ToList();
			while (0 < IDs.Count) {
				index = Random.Range(0, IDs.Count);
				slot = allSlots[IDs[index]];
				IDs.RemoveAt(index);
				// Draws without replacement. Each slot index is removed once it is tried, so every
				// slot is checked at most once and the loop ends with null when none qualifies.
				if (SessionAssistant.CanReplaceChip(slot, simple, withoutTransporters)) {
					if (slotCondition == null || (slotCondition(slot))) {
						// When swapPotencial is set, the slot is returned only if at least one of
						// its four neighbours also passes swapCondition. If swapCondition is null,
						// CanReplaceChip is used for the neighbours.
						if (swapPotencial) {
							if (slot.leftSlot != null) {
								if ((swapCondition == null ? SessionAssistant.CanReplaceChip(slot.leftSlot, simple, withoutTransporters) : swapCondition(slot.leftSlot))) {
									return slot;
								}
							}

							if (slot.rightSlot != null) {
								if ((swapCondition == null ? SessionAssistant.CanReplaceChip(slot.rightSlot, simple, withoutTransporters) : swapCondition(slot.rightSlot))) {
									return slot;
								}
							}

							if (slot.topSlot != null) {
								if ((swapCondition == null ? SessionAssistant.CanReplaceChip(slot.topSlot, simple, withoutTransporters) : swapCondition(slot.topSlot))) {
									return slot;
								}
							}

							if (slot.bottomSlot != null) {
								if ((swapCondition == null ? SessionAssistant.CanReplaceChip(slot.bottomSlot, simple, withoutTransporters) : swapCondition(slot.bottomSlot))) {
									return slot;
								}
							}
						} else {
							return slot;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Picks random slots that pass filter until one also passes condition, without trying any
		/// slot twice. Returns null when no slot passes both, including when none passes the
		/// filter.
		/// </summary>
		public Slot GetRandomSlot(Predicate<Slot> filter, Predicate<Slot> condition) {
			List<Slot> blacklist = new List<Slot>();
			List<Slot> targets = new List<Slot>();
			Slot result = null;
			// filter is called once for each slot in allSlots before any pick is made.
			foreach (Slot slot in allSlots) {
				if (filter(slot)) {
					targets.Add(slot);
				}
			}
			int count = targets.Count;
			if (0 < count) {
				result = targets[Random.Range(0, count)];
				do {
					// Once every filtered slot has been tried and failed the condition, null is
					// returned. Because of this the inner while loop always has an untried slot
					// left to pick.
					if (blacklist.Count >= count) {
						return null;
					}
					while (blacklist.Contains(result)) {
						result = targets[Random.Range(0, count)];
					}
					blacklist.Add(result);
				} while (!condition(result));
			}
			return result;
		}

		private void CreateChip(int id, int x, int y, CellData cell) {
			// A negative id places nothing.
			if (id < 0) {
				return;
			}

			// Checks run in order: id 20, then lizard birth, then bomb power, and only then the id
			// itself. A lizard or bomb cell therefore ignores its id, except that the id selects
			// the lizard item.
			if (id == 20) {
				GetNewEmptyChip(x, y, new Vector3(0, 2f, 0));
			} else if (cell.lizardBirth) {
				// A lizard hole spawns its lizard at once when bornMovesCount is 0 or less.
				// Otherwise it starts with a random chip.
				if (fieldData.lizardSettings.bornMovesCount <= 0) {
					GetNewLizard(x, y, new Vector3(0, 2f, 0), id);
				} else {
					GetNewRandomChip(x, y, new Vector3(0, 2f, 0), null);
				}
			} else if (cell.bombPower > 0) {
				// 41 marks a swap rocket and any value of 5 or more marks a rainbow. Values 1 to 4
				// are bomb radius + 1.
				if (cell.bombPower == 41) {
					GetNewSwapRocket(x, y, new Vector3(0, 2f, 0));
				} else if (cell.bombPower >= 5) {
					GetNewRainbow(x, y, new Vector3(0, 2f, 0), shellPow: cell.ice);
				} else {
					// A bomb under ground is built by GenerateGround inside the ground composite,
					// so it is not placed a second time here.
					if (cell.oldMud == "GROUND_WITH_BOMB" || cell.oldMud == "GROUND_WITH_FIRECRACKER" ||
						(cell.mud > 0 && cell.bombPower > 0)) {
						return;
					}
					// Example: bombPower 2 builds a radius 1 bomb with the cell's locks and ice.
					AddPowerup(x, y, cell.bombPower - 1, cell.locks, cell.ice);
				}
			} else {
				if (id == 11) {
					GetNewFirework(x, y, new Vector3(0, 2f, 0), cell.cornColor);
				} else if (id == 8) {
					GetNewCap(x, y, new Vector3(0, 2f, 0), cell.countFreeMoves, cell.locks, cell.ice);
				} else if (id == 7) {
					GetNewJuice(x, y, new Vector3(0, 2f, 0), cell.locks);
				} else if (id == 6) {
					// Ids 6 and 17 both give an acorn with the cell's locks and ice.
					GetNewAcorn(x, y, new Vector3(0, 2f, 0), cell.locks, cell.ice);
				} else if (id == 17) {
					GetNewAcorn(x, y, new Vector3(0, 2f, 0), cell.locks, cell.ice);
				} else if (id == 1001) {
					var item = GetNewColoredItem(new Vector3(0, 2f, 0), cell);
					var slot = GetSlot(x, y);
					slot.SetChip(item);
				} else if (id < 6 || id == 10) {
					GetNewSimpleChip(x, y, new Vector3(0, 2f, 0), id, cell.locks, cell.ice);
				} else if (id == 1002) {
					var riddleBox = GetRiddleBox(cell);
					var slot = GetSlot(x, y);
					slot.SetChip(riddleBox);
					// A riddle box locks its slot and turns off gravity there.
					slot.locked = true;
					slot.gravity = false;
				} else if (id == 1003) {
					var iceMushroom = GetNewIceMushroom(cell, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(iceMushroom);
				} else if (id == 1004) {
					var icec = GetNewIceChestnut(cell, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(icec);
				} else if (id == 1005) {
					Chip chip;
					Slot slot;
					var pumpkin = GetNewPumpkin(cell);
					// Fills a width × height block that runs right from x and downward in y (y -
					// deltaY). Each cell gets a dummy chip carrying the shared pumpkin, and all
					// its locks are set so gravity, matching and swapping leave the block alone.
					for (int deltaX = cell.width - 1; 0 <= deltaX; deltaX--) {
						for (int deltaY = cell.height - 1; 0 <= deltaY; deltaY--) {
							slot = GetSlot(x + deltaX, y - deltaY);
							chip = ContentAssistant.main.GetItem<Chip>("DummyChip", slot.transform.position);
							chip.LockDestroy = true;
							chip.LockGravity = true;
							chip.LockMatch = true;
							chip.LockReplace = true;
							chip.LockSwap = true;
							chip.friable = true;
							chip.AddAbility(pumpkin, true);
							slot.SetChip(chip);
						}
					}
					pumpkin.SetPosition();
				} else if (id == 1006) {
					var sH = GetNewSantaHat(cell, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(sH);
				} else if (id == 1007) {
					var sFl = GetNewSnowflake(cell, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(sFl);
				} else if (id == 1008) {
					var cB = GetNewColorBall(cell, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(cB);
				} else if (id == 1009) {
					var tB = GetNewToyBox(cell, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(tB);
				} else if (id == 1035) {
					var tB = GetNewToyBoxBear(cell, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(tB);
				} else if (id == 1010) {
					var dr = GetNewDragonRocket(cell.fruit, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(dr);
				} else if (id == 1011) {
					var ib = GetNewIceBomb(cell.hp, cell.IceBombMoveDelay, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(ib);
				} else if (id == 1012) {
					var ib = GetNewHeartBox(cell.hp, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(ib);
				} else if (id == 1013) {
					var egg = GetNewEasterEgg(cell.fruit, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(egg);
				} else if (id == 29) {
					var lm = GetNewLawnmower(cell, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(lm);
				} else if (id == 1014) {
					var slot = GetSlot(x, y);
					var panther = GetNewPanther(slot.transform.position);
					slot.SetChip(panther);
				} else if (id == 1016) {
					var slot = GetSlot(x, y);
					var kangaroo = GetNewKangaroo(slot.transform.position);
					slot.SetChip(kangaroo);
				} else if (id == 1017) {
					var slot = GetSlot(x, y);
					var chipShooter = GetChipShooter(slot.transform.position);

					if (cell.riddleBoxItems != null && 0 < cell.riddleBoxItems.Length) {
						for (int i = 0; i < cell.riddleBoxItems.Length; i++) {
							var item = cell.riddleBoxItems[i];
							// Item ids are cast to ChipType and added with their weights.
							chipShooter.AddItem((Constants.ChipType)item.itemId, item.weight);
						}
					} else {
						// A chip shooter with no spawn items is a level-data error and aborts
						// field creation.
						throw new ArgumentException("[ChipShooter]::: Not have spawn items!!!");
					}

					slot.SetChip(chipShooter);
				} else if (id == 1032) {
					var slot = GetSlot(x, y);
					var soapBubblesBottle = GetSoapBubblesBottle(slot.transform.position, cell.SoapBubbleSpawnCount);
					slot.SetChip(soapBubblesBottle);
				} else if (id == 1018) {
					var slot = GetSlot(x, y);
					var fireworkBox = GetNewFireworkBox(slot.transform.position);
					slot.SetChip(fireworkBox);
				} else if (id == 1019) {
					var slot = GetSlot(x, y);
					var hiddenAnimal = GetNewHiddenAnimalBlockChip(slot.transform.position);
					slot.SetChip(hiddenAnimal);
					hiddenAnimal.Initialize(cell.hA);
				} else if (id == 1025) {
					var wn = GetNewWhaleKillerChip(cell.hp, cell.fruit, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(wn);
				} else if (id == 1027) {
					var umbrella = GetNewColoredUmbrella(cell.hp, cell.fruit, cell.locks, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(umbrella);
					// Ice for umbrellas and hazelnuts is added here, after the lock built by their
					// factory.
					if (0 < cell.ice) {
						var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
						iceAbility.SetPower(cell.ice);
						umbrella.AddAbility<IceAbility>(iceAbility, true);
					}
				} else if (id == 1030) {
					var hazelnut = GetNewHazelnut(cell.hp, cell.locks, new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(hazelnut);
					if (0 < cell.ice) {
						var iceAbility = ContentAssistant.main.GetItem<IceAbility>("IceAbility");
						iceAbility.SetPower(cell.ice);
						hazelnut.AddAbility<IceAbility>(iceAbility, true);
					}
				} else if (id == 1033) {
					var slot = GetSlot(x, y);
					var hA = GetNewHiddenAnimalNYBlockChip(slot.transform.position);
					slot.SetChip(hA);
					hA.Initialize(cell.hA);
				} else if (id == 1036) {
					var heart = GetNewHeartDrop(new Vector3(0, 2f, 0));
					var slot = GetSlot(x, y);
					slot.SetChip(heart);
				} else {
					// Unknown ids are logged, and no chip is placed.
					Debug.Log("No chip with id: " + id);
				}
			}
		}

		private bool IgnoreCell(CellData cData) {
			// Cells that GenerateChips leaves empty: a NoChip fruit, the three block-like fruit
			// types that GenerateBlocks builds, rock, mud of either form, solid water, a ladyBug
			// level and fruit boxes.
			Constants.ChipType fruit = (Constants.ChipType)cData.fruit;
			return fruit == Constants.ChipType.NoChip ||
				fruit == Constants.ChipType.BidirectionalDrill ||
				fruit == Constants.ChipType.MultiSlotBlock ||
				fruit == Constants.ChipType.ColorBottle ||
				cData.rock ||
				0 < cData.mud ||
				!string.IsNullOrEmpty(cData.oldMud) ||
				(cData.water && cData.id <= 10) ||
				0 < cData.ladyBug ||
				cData.isFruitBox;
		}

		/// <summary>
		/// Rerolls up to 30 times to avoid the same id as any of the four neighbours already in
		/// chipMap. On the 31st clash it gives up and keeps the clashing id. Off-board neighbours
		/// read as -1, so they never clash.
		/// </summary>
		private int GetRandomChipId(int x, int y, int xBorder, int yBorder, int[,] chipMap) {
			int id;
			bool needLink;
			int count = 0;
			do {
				// Draws from the shared ChipSet, not from a chipset argument. GenerateChips walks
				// x, then data rows, so chipMap already holds chosen ids at x - 1 and y - 1. The
				// cells at x + 1 and y + 1 still hold their GetChipMatchId values, so a preset
				// fruit ahead still counts as a clash.
				id = ChipSet.GetRandomChipId();

				needLink = (id == GetFruitId(x, y + 1, xBorder, yBorder, chipMap) ||
					 id == GetFruitId(x, y - 1, xBorder, yBorder, chipMap) ||
					 id == GetFruitId(x + 1, y, xBorder, yBorder, chipMap) || 
					 id == GetFruitId(x - 1, y, xBorder, yBorder, chipMap));

				if (needLink) {
					if (30 < ++count) {
						Debug.Log("<color=red>[Fieldssistant.GetRandomChipId] Prevent infinity loop!</color>");
						break;
					}
				}
			} while (needLink);

			return id;
		}

		private int GetFruitId(int x, int y, int xBorder, int yBorder, int[,] chipMap) {
			// Example: x of -1, or y equal to yBorder, reads -1.
			return (x < 0 || xBorder <= x || y < 0 || yBorder <= y) ? -1 : chipMap[x, y];
		}

		private int[,] GetPresetMap(FieldData fData) {
			int result = 0;
			CellData cData;
			int xBorder = fData.width;
			int yBorder = fData.height;
			int[,] chipMap = new int[xBorder, yBorder];

			//Generate map
			for (int x = 0; x < xBorder; x++) {
				for (int y = 0; y < yBorder; y++) {
					// Reads through GetCell, so the map is indexed by x and data row, with the top
					// row first. fData supplies only the size.
					cData = GetCell(x, y);

					result = GetChipId(cData);
					chipMap[x, y] = result;
				}
			}
			return chipMap;
		}

		private int[,] GetMatchMap(FieldData fData) {
			int result = 0;
			CellData cData;
			int xBorder = fData.width;
			int yBorder = fData.height;
			int[,] chipMap = new int[xBorder, yBorder];

			//Generate map
			for (int x = 0; x < xBorder; x++) {
				for (int y = 0; y < yBorder; y++) {
					// Same walk and indexing as GetPresetMap, with GetChipMatchId in place of
					// GetChipId.
					cData = GetCell(x, y);

					result = GetChipMatchId(cData);
					chipMap[x, y] = result;
				}
			}
			return chipMap;
		}

		/// <summary>
		/// -3 means no chip at all: the cell is missing or covered by an obstacle. -2 means pick a
		/// random chip. Otherwise the explicit id wins over fruit. Example: id -1 with fruit 3
		/// gives 3; id -1 with fruit -1 gives -2.
		/// </summary>
		private int GetChipId(CellData cData) {
			return cData.exists && !IgnoreCell(cData) ? (cData.id == -1 ? (cData.fruit == -1 ? -2 : cData.fruit) : cData.id) : -3;
		}

		/// <summary>
		/// Unlike GetChipId, this ignores cData.id and returns fruit. Special items therefore take
		/// part in neighbour matching by their fruit colour.
		/// </summary>
		private int GetChipMatchId(CellData cData) {
			// Example: a cell with id 1001 and fruit 2 gives 2 here but 1001 from GetChipId.
			return cData.exists && !IgnoreCell(cData) ? (cData.id == -1 && cData.fruit == -1 ? -2 : cData.fruit) : -3;
		}

		public void GenerateRandomWhaleKillers() {
			if (!fieldData.whaleKillerSettings.isRandom) {
				return;
			}
			CellData cell;
			int width = fieldData.width;
			int height = fieldData.height;
			List<Vector2> wkPositions = new List<Vector2>();
			var wkCount = 0;

			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					cell = GetCell(i, j);

					// Killer cells with hp above 0 count as fixed, and hp 0 cells are candidate
					// spots. Example: amount 5 with 2 fixed asks for 3 random ones.
					if (cell.id == 1025) {
						cell = GetCell(i, j);
						if (cell.hp == 0) {
							wkPositions.Add(new Vector2(i, j));
						}
						if (cell.hp > 0) {
							wkCount++;
						}
					}
				}
			}

			// Fills up to amount with random whale killers, placed only on hp 0 killer cells. Each
			// draw that hits a killer removes that position. A draw that misses keeps it, so fewer
			// than needWKsCount may get set.
			int needWKsCount = fieldData.whaleKillerSettings.amount - wkCount;
			for (int i = 0; i < needWKsCount && 0 < wkPositions.Count; i++) {
				int randomIndex = Random.Range(0, wkPositions.Count);
				int x = Mathf.RoundToInt(wkPositions[randomIndex].x);
				int y = Mathf.RoundToInt(wkPositions[randomIndex].y);

				// Positions are stored in data rows, so the row is flipped to find the slot.
				var slot = GetSlot(x, height - y - 1);
				var wnc = slot.GetChip() as WaterNomadChip;
				if (wnc != null) {
					// The colour is drawn uniformly from the level fruit list and passed to
					// SetStartStage with false.
					wnc.SetStartStage(fieldData.fruits[Random.Range(0, fieldData.fruits.Length)].num, false);
					wkPositions.RemoveAt(randomIndex);
				}
			}
		}

		public Slot GetSlot(int x, int y) {
			// Coordinates that field.GetSlot rejects give null. Accepted ones must have a
			// dictionary entry, or the indexer throws.
			return field.GetSlot(x, y) ? slots[new Vector2(x, y)] : null;
		}

		public bool GetWater(int x, int y) {
			Slot slot = GetSlot(x, y);
			return (slot && slot.HasWater()) ? true : false;
		}

		public int GetTransporters(int x, int y) {
			Slot slot = GetSlot(x, y);
			Transporter tranporter = slot == null ? null : GetSlot(x, y).GetTransporter();
			// 0 means no transporter. GenerateTransporters never uses 0 as an id, since it keeps
			// only streamNum above 0.
			return tranporter == null ? 0 : tranporter.TransportId;
		}

		public int GetTransporters(Slot slot) {
			Transporter tranporter = slot.GetTransporter();
			return tranporter == null ? 0 : tranporter.TransportId;
		}

		public Slot GetNearSlot(int x, int y, Side side) {
			// The offsets for the side come from Utils, and the neighbour follows the same null
			// rule as GetSlot.
			int sX = Utils.SideOffsetX(side);
			int sY = Utils.SideOffsetY(side);
			return field.GetSlot(x + sX, y + sY) ? slots[new Vector2(x + sX, y + sY)] : null;
		}

		public Chip GetChip(int x, int y) {
			return field.GetSlot(x, y) ? slots[new Vector2(x, y)].GetChip() : null;
		}

		public Jelly GetJelly(int x, int y) {
			return field.GetSlot(x, y) ? slots[new Vector2(x, y)].GetJelly() : null;
		}

		public Block GetBlock(int x, int y) {
			return field.GetSlot(x, y) ? slots[new Vector2(x, y)].GetBlock() : null;
		}

		/// <summary>
		/// Returns the most common colour from 0 to 6 among matchable chips in slots. If every
		/// colour is ignored or absent, it drops the ignore list and retries. Without an ignore
		/// list, ties and an empty board give 0.
		/// </summary>
		public int GetMaxCountId(List<int> ignoreList = null) {
			int[] counter = new int[7];
			// Reads main.allChips, not this instance's list.
			foreach (Chip chip in main.allChips) {
				if (0 <= chip.id && chip.id < 7) {
					if (!chip.LockMatch) {
						if (chip.parentSlot != null) {
							if (!chip.parentSlot.slot.LockMatch) {
								if (ignoreList == null || !ignoreList.Contains(chip.id)) {
									counter[chip.id]++;
								}
							}
						}
					}
				}
			}
			int max = 0;
			int maxI = ignoreList != null ? -1 : 0;
			for (int i = 0; i < counter.Length; i++) {
				// Strict less-than keeps the lowest colour among equal counts: counts of 4 for
				// colours 1 and 3 give 1.
				if (max < counter[i]) {
					max = counter[i];
					maxI = i;
				}
			}
			// Example: an ignore list of [2] on a board with only colour 2 chips leaves maxI at
			// -1, and the retry without a list returns 2.
			if (maxI == -1) {
				return GetMaxCountId();
			}
			return maxI;
		}

		public bool IsSlotNear(Slot mainSlot, Slot checkSlot) {
			// Only the four orthogonal neighbours count. Diagonals and the same slot give false.
			return (mainSlot.X + 1 == checkSlot.X && mainSlot.Y == checkSlot.Y) || 
					(mainSlot.X - 1 == checkSlot.X && mainSlot.Y == checkSlot.Y) || 
					(mainSlot.X == checkSlot.X && mainSlot.Y + 1 == checkSlot.Y) || 
					(mainSlot.X == checkSlot.X && mainSlot.Y - 1 == checkSlot.Y);
		}

		public MoveDirection SideToMoveDirection(Side side) {
			if (side == Side.Top) {
				return MoveDirection.Up;
			}
			if (side == Side.Bottom) {
				return MoveDirection.Down;
			}
			if (side == Side.Left) {
				return MoveDirection.Left;
			}
			if (side == Side.Right) {
				return MoveDirection.Right;
			}
			// Any other Side value falls back to Down.
			return MoveDirection.Down;
		}

		/// <summary>
		/// Copies the row arrays only. The CellData objects are shared with fd.lines, so changing a
		/// cell through cellsData changes the level data too.
		/// </summary>
		public LineData[] CopyLineData(FieldData fd) {
			// New arrays of height rows by width columns, filled cell by cell from fd.lines in the
			// same row order.
			LineData[] lds = new LineData[fd.height];
			for (int i = 0; i < lds.Length; i++) {
				lds[i] = new LineData();
				lds[i].cells = new CellData[fd.width];
			}
			for (int i = 0; i < fd.width; i++) {
				for (int j = 0; j < fd.height; j++) {
					lds[j].cells[i] = fd.lines[j].cells[i];
				}
			}
			return lds;
		}

		/// <summary>
		/// cellsData is indexed by data row, with top first.
		/// </summary>
		public CellData GetCell(int x, int y) {
			// There is no bounds check, so coordinates outside the data raise
			// IndexOutOfRangeException.
			return cellsData[y].cells[x];
		}
	}
}
