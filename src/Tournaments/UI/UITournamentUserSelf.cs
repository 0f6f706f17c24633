/*
 * Floating panel for the player's own row that follows a target row. SetTarget picks the row and
 * draws the panel on top of its siblings. UpdatePos either snaps the panel to the target's world
 * position, clamped inside the viewport, or tweens it to the target, and it blocks further updates
 * until that tween ends.
 */
using UnityEngine;
using DG.Tweening;

namespace Tournaments.UI
{
	public class UITournamentUserSelf : UITournamentUser {

		[Space]
		public RectTransform viewport;
		[System.NonSerialized]
		public Transform target;
		[System.NonSerialized]
		public bool updateLock;

		Vector3[] corners = new Vector3[4];

		public void UpdatePos() {
			UpdatePos(0);
		}

		public void UpdatePos(float time) {
			if (target && !updateLock) {
				Vector3 newPos = target.position;
				(transform as RectTransform).GetWorldCorners(corners);
				// offset_x holds the panel's own world height, the top-left corner's y minus the
				// bottom-left corner's y.
				float offset_x = corners[1].y - corners[0].y;
				viewport.GetWorldCorners(corners);
				// Keeps y between the viewport's bottom plus the panel height and the viewport's
				// top.
				newPos.y = Mathf.Clamp(newPos.y, corners[0].y+offset_x, corners[1].y);
				if (time > 0) {
					updateLock = true;
					// The tween moves to the target's local position and skips the viewport clamp
					// used by the snap branch.
					transform.DOLocalMove(target.localPosition, time).SetEase(Ease.InOutCubic).OnComplete(()=>{
						updateLock = false;
					});
				} else {
					transform.position = newPos;
				}
			}
		}

		public void SetTarget(Transform target) {
			this.target = target;
			transform.SetAsLastSibling();
		}
	}
}
