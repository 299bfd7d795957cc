/// <summary>
/// Stand-in for the Google Play store, which is not here: it sells nothing, so every product is unpaid.
/// </summary>
public class GooglePlayStore : Service<GooglePlayStore>
{
}
