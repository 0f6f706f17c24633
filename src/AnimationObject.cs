/*
 * Registers each object carrying a character animator controller with the GameController
 * singleton, caching its animator controller and, if present, its movement controller.
 * Registration is tried in Awake and tried again in Start if the singleton did not exist yet;
 * m_Inited keeps it from happening twice.
 */
using CharacterSystem;
using UnityEngine;

[RequireComponent(typeof(CharacterAnimatorController))]
public class AnimationObject : MonoBehaviour
{
    public string ObjectName;
    public CharacterAnimatorController AnimController;
    public MovementController MovementController;

    private bool m_Inited;

    protected virtual void Awake()
    {
        AnimController = GetComponent<CharacterAnimatorController>();
        MovementController = GetComponent<MovementController>();
        if (MonoSingleton<GameController>.HasInstance)
        {
            m_Inited = true;
            MonoSingleton<GameController>.Instance.AddAnimationObject(this);
        }
    }

    protected void Start()
    {
        if (m_Inited) return;

        if (MonoSingleton<GameController>.HasInstance)
        {
            m_Inited = true;
            MonoSingleton<GameController>.Instance.AddAnimationObject(this);
        }
    }

}
