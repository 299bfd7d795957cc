/// <summary>
/// The secret settings of one ad network (its keys with the outside service), matched to the
/// network definition by id.
/// </summary>
public class AdNetworkSecretsDefinition
{
	public string id;
}
