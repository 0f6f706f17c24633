/*
 * Builds the main and confirm texts by filling a localized format string from m_SheetKey. Balance
 * must be set before either text is read.
 */
using UnityEngine;
 
 namespace PiggyBank
 {
     [System.Serializable]
     public class PiggyBankLocalizationInfo
     {
         protected int m_Current;

         [SerializeField]
         protected string m_SheetKey;

         [SerializeField]
         protected string m_MainDescriptionKey;
         [SerializeField]
         protected string m_ConfirmDescriptionKey;

        public int Current
        {
            get
            {
                return m_Current;
            }
            set
            {
                m_Current = value;
            }
        }
        public Balance Balance { get; set; }
        /// <summary>
        /// Placeholders: {0} current, {1} MinValue, {2} cap MaxValue + 1, {3} left to the cap, {4}
        /// above MinValue; current 600, min 250, max 999 gives 600, 250, 1000, 400, 350.
        /// </summary>
        public string MainDescription => string.Format(Language.Get(m_MainDescriptionKey, m_SheetKey), m_Current, Balance.MinValue, Balance.MaxValue + 1, (Balance.MaxValue + 1) - m_Current, m_Current - Balance.MinValue);
        public string ConfirmDescription => string.Format(Language.Get(m_ConfirmDescriptionKey, m_SheetKey), m_Current, Balance.MinValue, Balance.MaxValue + 1, (Balance.MaxValue + 1) - m_Current, m_Current - Balance.MinValue);
    }
 }
