/// <summary>
/// This class contains all data to save a Riverbass interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class RiverbassSave : InteractiveObjectSave
{
    //Required functions
    public RiverbassSave() { }

    /// <summary>
    /// Must stay "Riverbass" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "Riverbass";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new RiverbassSave();
    }
}
