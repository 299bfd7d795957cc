/// <summary>
/// This class contains all data to save a KrakenGardenPot interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class KrakenGardenPotSave : InteractiveObjectSave
{
    //Required functions
    public KrakenGardenPotSave() { }

    /// <summary>
    /// Must stay "KrakenGardenPot" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "KrakenGardenPot";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new KrakenGardenPotSave();
    }
}
