/// <summary>
/// Stand-in for the PlayFab purchase service, which is not here: nothing is bought, so every product is unpaid.
/// </summary>
public class PlayfabPurchase : Service<PlayfabPurchase>
{
}
