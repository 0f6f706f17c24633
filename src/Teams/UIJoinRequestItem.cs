using TMPro;
using UnityEngine.UI;

namespace Teams 
{
    /// <summary>
    /// List row for a single join request. It shows the requesting player and exposes the fb id and
    /// avatar for IUIFBHandler.
    /// </summary>
    public class UIJoinRequestItem : UIObject<JoinRequestItem>, IUIFBHandler
    {
        /// <summary>
        /// Надпись с номером игрока
        /// </summary>
        [UnityEngine.SerializeField]
        protected TMP_Text numberText;
        /// <summary>
        /// Надпись с именем игрока
        /// </summary>
        [UnityEngine.SerializeField]
        protected TMP_Text nameText;
        /// <summary>
        /// Аватарка игрока
        /// </summary>
        [UnityEngine.SerializeField]
        protected Image avatarIcon;
        /// <summary>
        /// Надпись с уровнем игрока
        /// </summary>
        [UnityEngine.SerializeField]
        protected TMP_Text levelText;

        /// <summary>
        /// Идентификатор игрока в fb
        /// </summary>
        public string Fb
        {
            get
            {
                return Origin.Fb;
            }
        }
        /// <summary>
        /// Номер реквеста в списке
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// Идентификатор игрока в сервере
        /// </summary>
        public int Aid
        {
            get
            {
                return Origin.Aid;
            }
        }
        /// <summary>
        /// Аватарка
        /// </summary>
        public Image Avatar
        {
            get { return avatarIcon;  }
        }

        protected override void OnOriginSet()
        {
            // The base runs first so Origin is set before the fields below read it.
            base.OnOriginSet();

            // Установка занчений
            if(numberText != null)
            {
                // Number must be assigned before Origin, because this text is written only when
                // Origin is set.
                numberText.text = Number.ToString();
            }
            if (levelText != null)
            {
                levelText.text = Origin.Level.ToString();
            }
            nameText.text = Origin.Name;
        }
        /// <summary>
        /// Метод нажатия на кнопку Принять запрос в команду
        /// </summary>
        public virtual void OnJoinButtonClick()
        {
            
        }
        /// <summary>
        /// Метод нажатия на кнопку Отклонить запрос в команду
        /// </summary>
        public virtual void OnDenyButtonClick()
        {
            
        }
    }
}
