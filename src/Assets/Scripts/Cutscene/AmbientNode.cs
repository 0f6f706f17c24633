/*
 * Controls the ambient audio player in one step: it stops it, plays it, or switches to a clip
 * found by container and clip name, then finishes at once.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
  public class AmbientNode : ActionNode
  {

    public ActionName action;

    /// <summary>
    /// Read only by the Switch action, together with clipName.
    /// </summary>
    [Tooltip("If Switch Action")]
    public string containerName;

    public string clipName;

    public override void Start()
    {
      base.Start();

      switch(action)
      {
        case ActionName.Stop:
          AudioManager.Instance.ambientPlayers.StopAmbient();
          break;
        case ActionName.Play:
          AudioManager.Instance.ambientPlayers.PlayAmbient();
          break;
        case ActionName.Switch:
          AudioManager.Instance.ambientPlayers.SwitchAmbientClip(containerName, clipName);
          break;
      }
      Finish();
    }

    /// <summary>
    /// The values 0 to 2 choose the branch in Start; any other value only finishes the node.
    /// </summary>
    public enum ActionName
    {
      Stop = 0,
      Play = 1,
      Switch = 2
    }
  }
}
