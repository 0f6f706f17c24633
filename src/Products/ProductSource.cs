/*
 * Abstract base for reward sources, kept as assets with a serialized id, product id, name and art.
 * Subclasses define what granting a count does (DoAction), which prefab displays the reward
 * (GetUI) and what the current balance is. CanBeDone defaults to true and GetArt loads the art
 * reference; subclasses may override both.
 */
using UnityEngine;

namespace Products
{
	public abstract class ProductSource : ScriptableObject
	{
		/// <summary>
		/// Product action id of rewards paid by a combined (multi-part) event: received as a reward.
		/// </summary>
		public const int ECombainedEvent = AnalyticsConstants.GS_PRODUCT_ACTION_RECEIVED_AS_REWARD;

		[SerializeField]
		protected string m_Id;

		[SerializeField]
		protected int m_ProductId;

		[SerializeField]
		protected string m_ProductName;

		[SerializeField]
		protected AssetBundleGameObject m_Art;

		public string Id
		{
			get
			{
				return this.m_Id;
			}
		}

		public int ProductId
		{
			get
			{
				return this.m_ProductId;
			}
		}

		public string ProductName
		{
			get
			{
				return this.m_ProductName;
			}
		}

		public abstract void DoAction(int count);

		public abstract UIBaseProduct GetUI();

		/// <summary>
		/// Subclasses override this to gate the reward on game state, as TournamentScoreSource does
		/// with its event.
		/// </summary>
		public virtual bool CanBeDone()
		{
			return true;
		}

		public virtual GameObject GetArt()
		{
			return this.m_Art.GetSource();
		}

		public abstract int GetProductBalance();
	}
}
