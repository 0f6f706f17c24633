using System.Collections.Generic;

public class OneLiveRefillReward : BaseReward
{
	public OneLiveRefillReward(int amount) : base(amount)
	{
	}

	public override string GetUIPrefabName()
	{
		return "oneliverefill";
	}

	/// <summary>
	/// Adds the configured amount of hearts, unlike LivesRefillReward.
	/// </summary>
	public override void ReceiveReward()
	{
		MonoSingleton<GameController>.Instance.AddHearts(this.GetAmount());
	}

	public override KeyValuePair<int, string> GetProduct()
	{
		return new KeyValuePair<int, string>(2, "Lives");
	}

	public override KeyValuePair<int, int> GetProductBalance()
	{
		return new KeyValuePair<int, int>(2, MonoSingleton<GameController>.Instance.GetHearts());
	}
}
