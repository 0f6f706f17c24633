/*
 * Saves one scene: its name n plus its building and character data. Apply and Update forward to
 * both, buildings before characters.
 */
using CharacterSystem;
using UnityEngine;

[System.Serializable]
public class SceneData : BaseData
{
    public string n;
    
    public BuildingData bd = new BuildingData();
    public CharacterData cd = new CharacterData();

    public override void Apply()
    {
        bd.Apply();
        cd.Apply();
    }

    public override void Update()
    {
        bd.Update();
        cd.Update();
    }
}
