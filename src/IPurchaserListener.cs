/// <summary>
/// Told by Purchaser when a store request starts and when the store has answered.
/// </summary>
public interface IPurchaserListener
{
	void StartPurchasing ();
	void EndPurchasing ();
}
