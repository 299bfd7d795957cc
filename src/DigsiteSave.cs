/// <summary>
/// This class contains all data to save a Digsite interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class DigsiteSave : InteractiveObjectSave
{
    //Required functions
    public DigsiteSave() { }

    /// <summary>
    /// Must stay "Digsite" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "Digsite";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new DigsiteSave();
    }
}
