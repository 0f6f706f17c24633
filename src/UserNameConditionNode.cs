
/// <summary>
/// Update sets the state true when the stored name input's match with UserName equals equals.
/// </summary>
[Assets.Scripts.Cutscene.NodeGroup("Other/Test")]
public class UserNameConditionNode : Assets.Scripts.Cutscene.ConditionNode
{
	public string UserName;

	public bool equals = true;

	public override void Update()
	{
		_state = equals == (GameController.Instance.GetUserInput("name") == UserName);
	}
}
