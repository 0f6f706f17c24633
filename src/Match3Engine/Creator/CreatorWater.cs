/*
 * Editor-side water item that finds its Water component on first access; when destroyed, it calls
 * Initialize on each Water returned by FieldAssistant's cache.
 */
using Match3Engine;
using Match3Engine.Creator;
using System.Collections.Generic;

/// <summary>
/// Элемент воды
/// </summary>
namespace Match3Engine.Creator
{
    public class CreatorWater : CreatorItem
    {
        private Water m_Water;

        public Water Water
        {
            get
            {
                if (m_Water == null)
                {
                    m_Water = GetComponent<Water>();
                }

                return m_Water;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // This is the same pass that WaterAction.SetWater runs after adding or removing water,
            // so the other water pieces are reinitialized whenever one goes.
            foreach (Water wter in FieldAssistant.main.GetCachedItems<Water>())
            {
                wter.Initialize();
            }
        }

    }
}
