/// <summary>
/// Base for save records: Update captures game state, Apply restores it.
/// </summary>
abstract public class BaseData
{
	virtual public void Update()
	{
	}

	virtual public void Apply()
	{
	}
}
