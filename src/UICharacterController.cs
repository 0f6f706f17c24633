/*
 * Drives a Spine character in UI. After each enable it waits until tergetObj is active, plays
 * startAnim once on track 0, and after that clip's length switches to idleAnim looping.
 * startAnimPending makes this happen once per enable. The skeleton's timeScale, read at enable,
 * scales the wait.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

public class UICharacterController : MonoBehaviour
{
    [SerializeField] private SkeletonAnimation skelAnim;
    [SerializeField] private string startAnim;
    [SerializeField] private string idleAnim;
    [SerializeField] GameObject tergetObj;

    private string[] animationName;
    private float animDuration;
    private float scaleTime;
    private bool startAnimPending;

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
        // If tergetObj never becomes active, nothing plays and the request stays pending.
        if (tergetObj != null && tergetObj.activeSelf == true && startAnimPending == true)
        {
            ChangesAnim();
            startAnimPending = false;
        }
    }

    void ChangesAnim()
    {
        if (startAnim != null)
        {
            skelAnim.state.SetAnimation(0, startAnim, false);

            // Clip length is divided by the timeScale taken in OnEnable. A 2 s clip at timeScale 2
            // gives a 1 s wait.
            animDuration = skelAnim.skeleton.Data.FindAnimation(startAnim).Duration / scaleTime;

            StartCoroutine(Wait());
        }
        else
        {
            Debug.LogError("Fill in the field startAnim");
        }


    }

    IEnumerator Wait()
    {
        // WaitForSeconds runs on scaled game time, so Time.timeScale also stretches this wait.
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
