
/// <summary>
/// Update sets the state true when the game settings' test flag equals isTest.
/// </summary>
[Assets.Scripts.Cutscene.NodeGroup("Other/Test")]

public class TestConditionNode : Assets.Scripts.Cutscene.ConditionNode
{
    public bool isTest = true;

    public override void Update()
    {
        _state = isTest == ResourceManager.GetGameSettings().IsTest;
    }
}
