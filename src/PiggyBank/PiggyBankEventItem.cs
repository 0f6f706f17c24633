/*
 * Tracks a piggy-bank balance capped by the largest maximum among its buy-IAP parts, and shows its
 * popup once when the bank fills. Save and Load carry the balance, the activation flag and the
 * chosen segment's id through SPiggyBankEvent data. The buy-IAP part list, the maximum balance and
 * the current segment are found on first use and cached. ClearCurrentSegment drops the cached
 * segment and maximum so both are found again.
 */
using System;
using System.Collections.Generic;
using static EventData;
using InGameEvents;
using UnityEngine;

namespace PiggyBank
{
	[CreateAssetMenu(menuName = "SpecialEvent/PiggyBankEventItem")]
	public class PiggyBankEventItem : SpecialEventItem
	{
		[NonSerialized] protected int m_Balance;
		[NonSerialized] protected int m_MaxBalance;
		[NonSerialized] protected bool m_IsFullPopupShown;
		
		private PiggyBankSegment m_CurrentSegment;

		public int ProductMovementSourceType;
		[SerializeField] protected List<PiggyBankSegment> m_Segments;

		protected List<PiggyBankBuyIapEventPart> m_BuyIapParts;
		protected bool m_IsActive;

		public int Balance
		{
			get => m_Balance;
			// Clamps to MaxBalance: with a maximum of 500, assigning 650 stores 500. Load writes
			// the field directly and is not clamped.
			set => m_Balance = value > MaxBalance ? MaxBalance : value;
		}

		public int MaxBalance
		{
			get
			{
				// Zero means not yet computed, so if no part has a positive maximum the scan
				// repeats on every read.
				if (m_MaxBalance == 0)
				{
					for (int i = 0; i < BuyIapParts.Count; i++)
					{
						PiggyBankBuyIapEventPart buyIapEventPart = BuyIapParts[i];
						if (buyIapEventPart.CurrentBalance.MaxValue >= m_MaxBalance)
						{
							m_MaxBalance = buyIapEventPart.CurrentBalance.MaxValue;
						}
					}
				}
				return m_MaxBalance;
			}
		}

		public bool IsFull => m_Balance >= MaxBalance;

		public bool IsFullPopupShown
		{
			get => m_IsFullPopupShown;
			set => m_IsFullPopupShown = value;
		}
		public bool IsPopupAutoShown { get; set; }

		public List<PiggyBankBuyIapEventPart> BuyIapParts
		{
			get
			{
				if (m_BuyIapParts == null)
				{
					m_BuyIapParts = new List<PiggyBankBuyIapEventPart>();
					// Filters the base event's parts by type once; later calls reuse the cached
					// list.
					List<BaseEventPart> baseEventParts = parts.FindAll(x => x is PiggyBankBuyIapEventPart);

					for (int i = 0; i < baseEventParts.Count; i++)
					{
						m_BuyIapParts.Add(baseEventParts[i] as PiggyBankBuyIapEventPart);
					}
				}
				return m_BuyIapParts;
			}
		}

		protected override SEvent CreateNewSaveData() => new SPiggyBankEvent();

		public override void Save(SEvent sEventData)
		{
			base.Save(sEventData);
			SPiggyBankEvent pbEventSaveData = (SPiggyBankEvent)sEventData;
			pbEventSaveData.balance = Balance;
			pbEventSaveData.isa = m_IsActive ? 1 : 0;
			pbEventSaveData.segmentId = m_CurrentSegment == null ? null : m_CurrentSegment.Id;
		}

		public override void Load(SEvent sEventData)
		{
			base.Load(sEventData);
			SPiggyBankEvent piggybankData = (SPiggyBankEvent)sEventData;
			m_Balance = piggybankData.balance;
			m_IsActive = piggybankData.isa == 1;
			m_CurrentSegment = m_Segments.Find(x => x.Id == piggybankData.segmentId);
		}

		public override bool IsAvailable()
		{
			// Activation is sticky: once true, here or from saved data, base availability is no
			// longer checked.
			if (m_IsActive)
			{
				return true;
			}
			m_IsActive = base.IsAvailable();
			return m_IsActive;
		}

		public PiggyBankBuyIapEventPart GetActiveBuyIapPart()
		{
			PiggyBankBuyIapEventPart eventPart = BuyIapParts.Find(x => x.IsActive);
			// Uses Unity's object truth test; when no part is active, the first part is used, so
			// at least one buy-IAP part must exist.
			if (!eventPart)
			{
				eventPart = BuyIapParts[0];
			}
			return eventPart;
		}

		public override void UpdateEvent()
		{
			base.UpdateEvent();
			
			// The shown flag is not saved, so after a reload a full bank triggers the popup again.
			if (IsFull && !m_IsFullPopupShown)
			{
				ShowPopup();
				IsPopupAutoShown = true;
				m_IsFullPopupShown = true;
			}
		}

		public string GetDescription()
		{
			var buyIapCurrentPart = GetActiveBuyIapPart();
		
			// Fills the part's shared localization info with the current balance before reading
			// the text.
			buyIapCurrentPart.LocalizationInfo.Current = m_Balance;
			buyIapCurrentPart.LocalizationInfo.Balance = buyIapCurrentPart.CurrentBalance;
			return buyIapCurrentPart.LocalizationInfo.MainDescription;
		}

		public string GetConfirm()
		{
			var buyIapCurrentPart = GetActiveBuyIapPart();
		
			buyIapCurrentPart.LocalizationInfo.Current = m_Balance;
			buyIapCurrentPart.LocalizationInfo.Balance = buyIapCurrentPart.CurrentBalance;
			return buyIapCurrentPart.LocalizationInfo.ConfirmDescription;
		}

		public PiggyBankSegment GetCurrentSegment()
		{
			// Keeps the first active segment found. Load sets null when no segment matches the
			// saved id.
			if (m_CurrentSegment == null)
			{
				foreach (PiggyBankSegment segment in m_Segments)
				{
					bool isActiveSegment = segment.IsActive();
					if (isActiveSegment)
					{
						m_CurrentSegment = segment;
						break;
					}
				}
			}
			return m_CurrentSegment;
		}

		public void ClearCurrentSegment()
		{
			m_CurrentSegment = null;
			m_MaxBalance = 0;
		}
	}
}
