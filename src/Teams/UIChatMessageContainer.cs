namespace Teams
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Класс для предоставления префабов элементов чата.
	/// </summary>
	[CreateAssetMenu(menuName = "Scriptable Objects/Teams/UIChatMessageContiner")]
	public class UIChatMessageContainer : ScriptableObject
	{
		/// <summary>
		/// Структура данных для хранения связки префабов.
		/// </summary>
		[System.Serializable]
		public class UIChatMessageData
		{
			/// <summary>
			/// Тема чата.
			/// </summary>
			public string subject;

			/// <summary>
			/// Префаб для личных сообщений.
			/// </summary>
			public UIChatMessageItem ownPrefab;

			/// <summary>
			/// Префаб для сообщений других игроков.
			/// </summary>
			public UIChatMessageItem otherPrefab;
		}

		/// <summary>
		/// Список префабов.
		/// </summary>
		[SerializeField]
		protected List<UIChatMessageData> items = new List<UIChatMessageData>();

		/// <summary>
		/// Список префабов.
		/// </summary>
		public List<UIChatMessageData> Items
		{
			get { return items; }
		}
	}
}
