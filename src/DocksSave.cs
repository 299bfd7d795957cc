/// <summary>
/// This class contains all data to save a Docks interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class DocksSave : InteractiveObjectSave
{
    //Required functions
    public DocksSave() { }

    /// <summary>
    /// Must stay "Docks" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "Docks";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new DocksSave();
    }
}
