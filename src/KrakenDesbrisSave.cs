/// <summary>
/// This class contains all data to save a KrakenDesbris interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class KrakenDesbrisSave : InteractiveObjectSave
{
    //Required functions
    public KrakenDesbrisSave() { }

    /// <summary>
    /// Must stay "KrakenDebris" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "KrakenDebris";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new KrakenDesbrisSave();
    }
}
