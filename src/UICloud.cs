/*
 * Base map-attached marker: show and hide toggle its object, while UpdateCloud and Action are
 * empty hooks for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICloud : UIMapAttachedElement
{
  public virtual void ShowCloud()
  {
    gameObject.SetActive(true);
  }

  public virtual void HideCloud()
  {
    gameObject.SetActive(false);
  }

  public virtual void UpdateCloud()
  {
  }

  public virtual void Action()
  {
  }
}
