/*
 * Runs a generator tied to one slot that puts a new chip into that slot whenever the slot is
 * empty. Initialize reads a level item, loads its weighted chip ids into a WeightChipset, lays out
 * one icon per id under itemsRoot and registers the ability with FieldAssistant; OnDestroy removes
 * that registration. Update polls about every tenth of a second and calls Attack, which produces
 * ordinary random chips until enough have built up, then a weighted chip from the item list. The
 * input, match and explosion callbacks all return false.
 */
using Match3Engine;
using Match3Engine.Core.Chipset;
using Match3Engine.Creator;
using UnityEngine;

namespace Match3Engine.Abilities
{
    public class SpecialSlotGenerationAbility : Core.Ability.Ability
    {

        [SerializeField] protected Animator animController = null;

        [SerializeField] protected SpriteRenderer bodyRenderer = null;

        [SerializeField] protected Transform itemsRoot = null;
        [SerializeField] protected SpriteRenderer itemTemplate = null;

        [SerializeField] protected SpriteRenderer glass = null;

        [SerializeField] protected int currentCharges = 0;

        /// <summary>
        /// Number of uncharged chips needed before a charged one; Initialize overwrites the
        /// inspector value with the level item's charges.
        /// </summary>
        [SerializeField] protected int charges = 0;

        /// <summary>
        /// The slot at the ability's own X and Y, set in Initialize; Attack and Update read it, so
        /// Initialize must run first.
        /// </summary>
        protected Slot slot;
        protected IChipset chipsetImpl;

        public Slot MySlot
        {
            get { return slot; }
        }

        public override int GetLayer()
        {
            return bodyRenderer.sortingOrder + 1;
        }

        public override bool OnClick(global::Core.InputModule.Handlers.IHandlerVisitor visitor)
        {
            return false;
        }

        public override bool OnExplode(Core.Ability.Interact.ExplosionInfo info)
        {
            return false;
        }

        public override void OnFocused()
        {
            
        }

        public override bool OnMatch(Core.Ability.Interact.MatchInfo info)
        {
            return false;
        }

        public override bool OnMatchNear(int nearId)
        {
            return false;
        }

        public override bool OnMove(global::Core.InputModule.Handlers.IHandlerVisitor visitor, Vector3 position)
        {
            return false;
        }

        public override bool OnPressDown(global::Core.InputModule.Handlers.IHandlerVisitor visitor)
        {
            return false;
        }

        public override bool OnPressUp(global::Core.InputModule.Handlers.IHandlerVisitor visitor)
        {
            return false;
        }

        public override bool OnSwap(global::Core.InputModule.Handlers.IHandlerVisitor visitor, Side swapSide)
        {
            return false;
        }

        public override void OnUnfocused()
        {
            
        }

        public override void SetLayer(int layer)
        {
            
        }

        public SlotGenerator.ChipCreatedEvent OnChipGenerated;

        public void Initialize(Match3Level.SpeciaSlotGeneratorItem sg)
        {
            var taskData  = MonoSingleton<AssetBundlesLoader>.Instance.GetTaskSettings();
            slot = FieldAssistant.main.GetSlot(X, Y);
            this.charges = sg.charges;
            chipsetImpl = new WeightChipset();
            FieldAssistant.main.CacheItem(this);

            var totalWidth = itemTemplate.transform.localScale.x;
            // Each icon shrinks by a tenth of the template scale per item: with a template scale
            // of 1 and three items, singleWidth is 1 - 0.3 = 0.7.
            var singleWidth = totalWidth - (sg.items.Length * itemTemplate.transform.localScale.x / 10);
            var order = itemTemplate.sortingOrder;
            var step = singleWidth;
            // Centres the row on zero: for three items of 0.7, the start is -(2 * 0.7) / 2 = -0.7,
            // so the icons sit at -0.7, 0 and 0.7.
            var initialOffset = -((sg.items.Length - 1)) * singleWidth / 2f;
            var offset = initialOffset;
            for (int i = 0; i < sg.items.Length; i++)
            {
                var item = sg.items[i];
                chipsetImpl.AddChip(item.id, item.weight);
                var image = taskData.GetIconByID(item.id);
                var pos = new Vector3(offset, itemTemplate.transform.localPosition.y, 0);
                SpriteRenderer itemRend = GameObject.Instantiate(itemTemplate, itemsRoot);
                itemRend.sortingOrder = order;
                itemRend.transform.localPosition = pos;
                itemRend.transform.localScale = new Vector3(singleWidth, singleWidth, 1);
                itemRend.sprite = image;
                itemRend.gameObject.SetActive(true);
                // Moves the glass up by one for each icon so it keeps drawing over the icons,
                // whose order also rises by one each.
                glass.sortingOrder += 1;
                offset += step;
                order += 1;
            }
        }

        protected virtual void GenerateUncharged()
        { 
            // Spawns 0.2 units above the generator; the event's second argument is passed as null.
            Chip chip = FieldAssistant.main.GetNewRandomChip(X, Y, transform.position + Vector3.up * .2f);
            if (OnChipGenerated != null)
                OnChipGenerated.Invoke(chip, null);
        }

        protected virtual void GenerateCharged()
        {
            var chipCode = chipsetImpl.GetRandomChipId();
            Chip chip = ChipCreator.GetChip((Constants.ChipType)chipCode, transform.position + Vector3.up * 0.2f);
            // If ChipCreator returns no chip, nothing else happens; unlike the uncharged path,
            // this path never raises OnChipGenerated.
            if (chip != null)
            {
                animController.SetTrigger("attack");
                var effect = ContentAssistant.main.GetItem("Bomb_Appear");
                effect.transform.position = this.transform.position;
                AudioAssistant.Shot("Generator_Tiles_Sound");
                slot.SetChip(chip);
            }
        }

        public void Attack()
        {
            // A blocked slot gets no chip, and the charge count does not change.
            if (slot.GetBlock() != null)
                return;

            // currentCharges counts uncharged chips. With charges 2, calls go uncharged (0 to 1),
            // uncharged (1 to 2), then charged and back to 0; with charges 0, every call is
            // charged.
            if (currentCharges >= charges)
            {
                GenerateCharged();
                currentCharges = 0;
            }
            else
            {
                GenerateUncharged();
                currentCharges++;
            }
        }

        private float time = 0.1f;
        private float tempTime = 0f;

        #region Unity lifecycle

        void Update()
        {
            tempTime += Time.deltaTime;
            // tempTime resets only after more than 0.1 seconds have built up, so the checks below
            // run about ten times a second at most.
            if (tempTime <= time)
                return;

            tempTime = 0f;
            
            if (SessionAssistant.logic == null)
                return;

            if (SessionAssistant.logic.IsFinished)
                return;

            if (SessionAssistant.main.CanIGravity() == false)
                return;

            if (slot.GetChip())
                return;

            this.Attack();
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        #endregion
    }
}
