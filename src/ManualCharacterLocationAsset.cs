/*
 * Spawns a named character at this object's position and rotation, and removes it later. Spawn
 * does nothing without an AssetBundlesLoader instance, and plays the character's ObjectTransition
 * start animation when one exists. Remove destroys the character after the transition's destroy
 * animation, or straight away if there is no transition.
 */
using CharacterSystem;
using UnityEngine;
public class ManualCharacterLocationAsset : MonoBehaviour
{
    public string characterName;
    protected BaseCharacter m_Character;
    protected ObjectTransition m_Transition;

    public void Spawn()
    {
        if (!MonoSingleton<AssetBundlesLoader>.HasInstance)
        {
            return;
        }
        m_Character = GameController.Instance.InstantiateCharacter(characterName, transform.position, transform.eulerAngles);
        m_Transition = m_Character.GetComponent<ObjectTransition>();
        if(m_Transition != null)
        {
            m_Transition.AnimateStart(null);
        }
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("Spawn {0}", m_Character.characterName);
        }
    }

    public void Remove()
    {
        if (m_Transition != null)
        {
            m_Transition.AnimateDestroy(delegate
            {
                // Checked again because the character may already be gone when the animation ends.
                if (m_Character != null)
                {
                    Destroy(m_Character.gameObject);
                }
            });
        }
        else
        {
            if (m_Character != null)
            {
                Destroy(m_Character.gameObject);
            }
        }
    }
}
