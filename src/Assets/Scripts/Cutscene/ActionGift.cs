/*
 * Applies every gift in the configured pack and finishes; ForceFinish applies the pack too,
 * without calling Finish.
 */
namespace Assets.Scripts.Cutscene
{
	using Gifts;

	/// <summary>
	/// Действие наград в катсцене
	/// </summary>
	public class ActionGift : ActionBase
	{
		public GiftsPack gift;

		public override void Start()
		{
			base.Start();

			gift.ApplyAllGifts();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();

			gift.ApplyAllGifts();
		}
	}
}
