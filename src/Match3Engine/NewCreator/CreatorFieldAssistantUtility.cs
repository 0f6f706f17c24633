/*
 * Asset that forwards HideRandomChips and ForcePotitions to the main field assistant so they can
 * be called from an asset. The cast to CreatorFieldAssistant throws if the main assistant is
 * another type.
 */
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(menuName = CreatorConstants.CREATE_MENU_UTILS + "CreatorFieldAssistantUtility")]

    public class CreatorFieldAssistantUtility : ScriptableObject
    {
        public void HideRandomChips(bool enable = false)
        {
            ((CreatorFieldAssistant) FieldAssistant.main).HideRandomChips(enable);
        }

        public void ForcePotitions()
        {
            ((CreatorFieldAssistant) FieldAssistant.main).ForcePotitions();
        }
    }
}
