/*
 * Works like UICharacterController, but at each start it picks a random pair of start and idle
 * animations from the animations array. After each enable it waits until tergetObj is active,
 * plays the chosen start clip once, and after that clip's length, scaled by the skeleton's
 * timeScale, loops the chosen idle clip. startAnimPending makes this happen once per enable.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

public class UICharacterRandomAnimController : MonoBehaviour
{
    [SerializeField] private SkeletonAnimation skelAnim;
    [SerializeField] GameObject tergetObj;
    public Animation[] animations;
    
    /// <summary>
    /// Inside this class the name Animation refers to this struct, not to Unity's Animation
    /// component. SpineAnimation gives each field a Spine animation-name picker in the Inspector.
    /// </summary>
    [System.Serializable]
    public struct Animation
    {
        [SpineAnimation]
        public string startAnimation;
        [SpineAnimation]
        public string idleAnimation;
    }

    private string[] animationName;
    private float animDuration;
    private float scaleTime;
    private bool startAnimPending;
    private string startAnim;
    private string idleAnim;

    private void OnEnable()
    {
        if (skelAnim != null)
        {
            scaleTime = skelAnim.timeScale;
        }
        else
        {
            Debug.LogError("Not Assigned Skeleton Animation");
        }

        if (tergetObj == null)
        {
            Debug.LogError("Not Assigned tergetObj");
        }

        startAnimPending = true;
    }

    void Update()
    {
        if (tergetObj != null && tergetObj.activeSelf == true && startAnimPending == true)
        {
            ChangesAnim();
            startAnimPending = false;
        }
    }
    void ChangesAnim()
    {
        // The upper bound is exclusive, so with three entries the index is 0, 1 or 2.
        int rand = Random.Range(0, animations.Length);
        startAnim = animations[rand].startAnimation;
        idleAnim = animations[rand].idleAnimation;

        if (startAnim != null)
        {
            // If the animation state is not ready, nothing plays. Update has already cleared
            // startAnimPending, so there is no retry until the object is enabled again.
            if(skelAnim.state != null)
            {
                skelAnim.state.SetAnimation(0, startAnim, false);

                // A 3 s clip at timeScale 1.5 gives a 2 s wait before the idle clip starts.
                animDuration = skelAnim.skeleton.Data.FindAnimation(startAnim).Duration / scaleTime;

                StartCoroutine(Wait());
            }
        }
        else
        {
            Debug.LogError("Fill in the field startAnim");
        }


    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(animDuration);

        if (idleAnim != null)
        {
            skelAnim.state.SetAnimation(0, idleAnim, true);
        }
        else
        {
            Debug.LogError("Fill in the field idleAnim");
        }
    }
}
