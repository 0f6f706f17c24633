using UnityEngine;

namespace MonthlyRewardEvent
{
	/// <summary>
	/// Localization key for the bonuses-left text.
	/// </summary>
	public class MonthlyOfferConstants : MonoBehaviour
	{
		public const string BONUSES_LEFT = "MonthlyOffer.BonusesLeft";
	}
}
