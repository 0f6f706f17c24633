namespace Teams
{
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;

	/// <summary>
	/// Базовый класс для элемента сообщения.
	/// </summary>
	public abstract class UIChatMessageItem : UIObject<ChatMessageItem>
	{
		/// <summary>
		/// Родитель.
		/// </summary>
		public IParentHandle parentHandle;

		/// <summary>
		/// Стэйт при нажатии на элемент.
		/// </summary>
		public GameObject removeState;

		/// <summary>
		/// Обновить сообщение.
		/// </summary>
		public virtual void UpdateMessage()
		{
		}

		/// <summary>
		/// Выбрать элемент.
		/// </summary>
		public virtual void OnClickMessage()
		{
			// Read before notifying the parent, because the parent clears remove states on all
			// items, this one included; the toggle uses the earlier value.
			var active = removeState.activeSelf;
			if (parentHandle != null)
			{

				parentHandle.OnChildClick();
			}
			removeState.SetActive(!active);
		}

		/// <summary>
		/// Удалить сообщение из чата.
		/// </summary>
		public virtual void OnClickRemoveMessage()
		{
			var teamsController = GameController.Instance.TeamsController;
			// Only a delete request; the tab destroys the view when the controller raises its
			// delete event.
			teamsController.DeleteChatMessage(Origin.Id);
		}
	}
}
