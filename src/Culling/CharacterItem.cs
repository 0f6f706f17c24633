/*
 * Culling item that spawns a character when it is built, then shows or hides that character and
 * loads or unloads it through its loader as its culling group's visibility changes. Disable
 * removes such an item by character name.
 */
using CharacterSystem;
using UnityEngine;

namespace Culling
{
    class CharacterItem : ICullingItem
    {
		public string _characterName;
        string _skinName;
        Vector3 _position;
        Vector3 _rotation;
		bool _idleEnabled;
        string _groupName;

        BaseCharacter character;

        public CharacterItem(string characterName, string skinName, Vector3 position, Vector3 rotation, bool idleEnabled, string groupName)
        {
			_characterName = characterName;
            _skinName = skinName;
            _position = position;
            _rotation = rotation;
            _idleEnabled = idleEnabled;
            _groupName = groupName;
            // The character is spawned at once and then looked up by name; if the lookup returns
            // null, SetActive does nothing.
            character = CreateCharacter();
        }

        public void SetActive(bool value)
        {
			if (character != null)
			{
				character.gameObject.SetActive(value);
				if (character.loader != null)
				{
					character.loader.Load(value);
				}
			}
		}

        private BaseCharacter CreateCharacter()
        {
			GameController.Instance.CreateCharacterWithSkin(_characterName, _skinName, _position, _rotation, _idleEnabled);
			return GameController.Instance.GetCharacterByName(_characterName, true);
        }

		public static void Disable(string characterName)
		{
			var dataBase = GameController.Instance.CharactersDataBase;
			// Maps the character name to a group entry in the database, then removes the first
			// CharacterItem with that name from that group; an unknown name is ignored.
			int IndexOfGroup = dataBase.cullingGroups.FindIndex(x => (x.name == characterName));
			if(IndexOfGroup != -1)
			{
				CullingManager.Instance.Remove(x => (x is CharacterItem && (x as CharacterItem)._characterName == characterName), dataBase.cullingGroups[IndexOfGroup].groupName);
			}
		}
    }
}
