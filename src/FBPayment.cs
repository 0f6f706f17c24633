/// <summary>
/// Tracks one Facebook payment by its fixed ID and its changeable status.
/// </summary>
public class FBPayment
{
	public string Id { get; private set; }

	public FBPaymentStatus Status { get; set; }

	public FBPayment(string id)
	{
		Id = id;
	}
}
