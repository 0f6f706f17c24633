using System.Collections.Generic;
using Match3Level;

namespace Match3Engine
{
    /// <summary>
    /// Scene component that keeps a per-level set of blocked cells and reports itself complete from
    /// the start, so it never holds up level completion.
    /// </summary>
    public class BlacklistModule : LevelMiniLogic, Match3Engine.Utility.IBlacklist<Slot>
    {
        private Match3Engine.Utility.IBlacklist<Slot> _blacklist;

        void Awake()
        {
            // Set in Awake as well as Initialize so the module counts as complete even if
            // Initialize is never called.
            _complete = true;
            _blacklist = new Match3Engine.Utility.Blacklist<Slot>();
        }

        void OnDestroy()
        {
            _blacklist.Clear();
        }

        public override void Initialize(FieldData fd)
        {
            base.Initialize(fd);

            _complete = true;
        }

        public override void ResetAll()
        {
            base.ResetAll();

            _complete = true;
            // Resetting the level also lifts every ban, so no cell stays blocked into the next
            // run.
            Clear();
        }

        /// <summary>
        /// Внести клетку в черный список
        /// </summary>
        /// <param name="item"></param>
        public void Ban(Slot item)
        {
            _blacklist.Ban(item);
        }

        /// <summary>
        /// Убрать клетку из черного списка
        /// </summary>
        /// <param name="item"></param>
        public void Unban(Slot item)
        {
            _blacklist.Unban(item);
        }

        /// <summary>
        /// Находится ли клетка в черном списке?
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Baned(Slot item)
        {
            return _blacklist.Baned(item);
        }

        /// <summary>
        /// Получить список клеток, внесенных в черный список
        /// </summary>
        /// <returns></returns>
        public List<Slot> GetList()
        {
            return _blacklist.GetList();
        }

        /// <summary>
        /// Отменить все запреты. Все клетки вновь считаются активными
        /// </summary>
        public void Clear()
        {
            _blacklist.Clear();
        }
    }
}
