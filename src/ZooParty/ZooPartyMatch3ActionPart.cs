/*
 * Event action that closes the given popup as accepted and then starts match-3 through the game
 * window. Its OnInit does nothing.
 */
using Assets.Scripts.Cutscene;
using Match3Engine;
using UnityEngine;

namespace ZooParty
{
	[NodeGroup("ZooParty")]
	public class ZooPartyMatch3ActionPart : ZooPartyActionPart
	{
		public override void OnInit()
		{
		}

		public override void Perform(UIPopupWindow windowToClose)
		{
            windowToClose.ClosePopupAccepted();

            UIGameWindow gameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            gameWindow.OnStartMatch3ButtonClick();
		}
	}
}
