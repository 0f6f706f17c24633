/*
 * A single row in a team member list. Assigning Origin fills in the member's number, name, level,
 * help count, leader icon and online status. When the member is the signed-in player, the row
 * switches to the separate "my" number and name fields. The row exposes Aid, Fb and Avatar so
 * UITeamMembersScroll can load its avatar when it comes into view. Clicking the row lets a team
 * creator reveal a delete control, which asks for confirmation before kicking the member.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teams
{
	public class UITeamMemberItem : UIObject<TeamMemberItem>, IUIFBHandler
	{
		[SerializeField]
		protected TMP_Text numberText;

		[SerializeField]
		protected TMP_Text myNumberText;

		[SerializeField]
		protected Image avatarIcon;

		[SerializeField]
		protected TMP_Text memberNameText;

		[SerializeField]
		protected TMP_Text myNameText;

		[SerializeField]
		protected TMP_Text levelText;

		[SerializeField]
		protected TMP_Text teamHelpsText;

		[SerializeField]
		protected Image leaderIcon;

		[SerializeField]
		public RectTransform deleteStateTop;

		[SerializeField]
		public RectTransform deleteStateBottom;

		[SerializeField]
		protected Image back;

		[SerializeField]
		protected Sprite blueBack;

		[SerializeField]
		protected GameObject lastOnlineMain;

		[SerializeField]
		protected TMP_Text lastOnlineText;

		[SerializeField]
		protected Image statusImage;

		[SerializeField]
		protected Sprite statusGreenImage;

		[SerializeField]
		protected Sprite statusGreyImage;

		/// <summary>
		/// Told about every content click before the delete-control logic runs; optional.
		/// </summary>
		[NonSerialized]
		public IParentHandle parentHandle;

		private TeamsController teamsController;

		/// <summary>
		/// Set only when the member id matches the actual player id; it picks the "my" fields and
		/// hides the online status.
		/// </summary>
		private bool isPlayer;

		/// <summary>
		/// Has to be assigned before Origin, because OnOriginSet writes it into the text at that
		/// point.
		/// </summary>
		public int Number { get; set; }

		public string Fb
		{
			get
			{
				return Origin.Fb;
			}
		}

		public int Aid
		{
			get
			{
				return Origin.aid;
			}
		}

		public Image Avatar
		{
			get
			{
				return avatarIcon;
			}
		}

		protected override void OnOriginSet()
		{
			base.OnOriginSet();
			int id = Origin.Id;
			// The numeric member id is compared as text with the player id string returned by the
			// game server.
			if (id.ToString() == GameServer.Instance.GetActualId)
			{
				isPlayer = true;
			}
			// Hides any delete control left visible from an earlier member.
			DisableDeleteButtons();
			teamsController = GameController.Instance.TeamsController;
			// The "my" fields are optional. If either is missing, every row, the player's
			// included, uses the plain number and name fields.
			if ((bool)myNameText && (bool)myNumberText)
			{
				if (isPlayer)
				{
					myNumberText.gameObject.SetActive(true);
					myNameText.gameObject.SetActive(true);
					numberText.gameObject.SetActive(false);
					memberNameText.gameObject.SetActive(false);
					myNumberText.text = Number.ToString();
					myNameText.text = Origin.Name;
				}
				else
				{
					myNumberText.gameObject.SetActive(false);
					myNameText.gameObject.SetActive(false);
					numberText.text = Number.ToString();
					memberNameText.text = Origin.Name;
				}
			}
			else
			{
				numberText.text = Number.ToString();
				memberNameText.text = Origin.Name;
			}
			levelText.text = Origin.Level.ToString();
			teamHelpsText.text = Origin.TeamHelps.ToString();
			leaderIcon.gameObject.SetActive(Origin.TeamStatus == "1");
			// Status is updated only when all three status objects are assigned.
			if ((bool)lastOnlineMain && (bool)lastOnlineText && (bool)statusImage)
			{
				if (isPlayer)
				{
					lastOnlineMain.SetActive(false);
					statusImage.gameObject.SetActive(false);
				}
				else if (!Origin.Online)
				{
					// Elapsed time is server time minus LastOnline divided by 1000. For example,
					// server time 1,000,000 and LastOnline 999,400,000 give 1,000,000 − 999,400 =
					// 600 seconds.
					lastOnlineText.text = TextUtils.SecondsToText(GameServer.Instance.GetServerTime().value - (int)(Origin.LastOnline / 1000));
					statusImage.sprite = statusGreyImage;
				}
				else
				{
					lastOnlineText.text = Language.Get("Teams.OnlineMembers", "Journal");
					statusImage.sprite = statusGreenImage;
				}
			}
		}

		public virtual void OnContentButtonClick()
		{
			if (parentHandle != null)
			{
				parentHandle.OnChildClick();
			}
			TeamsController teamsController = GameController.Instance.TeamsController;
			// Delete controls appear only when the clicked member is not the controller's own
			// ServerId and the local player passes IsCreater().
			if (!(Origin.Id.ToString() == teamsController.ServerId) && teamsController.IsCreater())
			{
				// Rows after the first use the top control. Row 1, or any row without a top
				// control, falls back to the bottom one.
				if (Number > 1 && deleteStateTop != null)
				{
					deleteStateTop.gameObject.SetActive(true);
				}
				else if (deleteStateBottom != null)
				{
					deleteStateBottom.gameObject.SetActive(true);
				}
			}
		}

		public virtual void OnDeleteButonClick()
		{
			TeamsController teamsController = GameController.Instance.TeamsController;
			UIServicePopup window = UIMainController.Instance.GetWindow<UIServicePopup>(teamsController.ServiceTeamPopupId);
			window.OpenPopup(delegate(PopupCallbackParameters popupParams)
			{
				// The member is kicked only after the player accepts; declining changes nothing.
				if (popupParams.CallbackType == PopupCallbackType.Accepted)
				{
					teamsController.KickTeamMember(Origin);
				}
			}, Language.Get("Teams.AskKickMember", "Journal"), Language.Get("Teams.AskKickMemberAccept", "Journal"), Language.Get("Teams.AskKickMemberDeny", "Journal"));
		}

		public virtual void SetCurrentPlayerSettings(int id)
		{
			// Gives the blue background only while the player has a current team and id matches
			// the actual player id.
			if (teamsController.CurrentTeam != null && string.Equals(id.ToString(), GameServer.Instance.GetActualId))
			{
				back.sprite = blueBack;
			}
		}

		public void DisableDeleteButtons()
		{
			if (deleteStateTop != null)
			{
				deleteStateTop.gameObject.SetActive(false);
			}
			if (deleteStateBottom != null)
			{
				deleteStateBottom.gameObject.SetActive(false);
			}
		}
	}
}
