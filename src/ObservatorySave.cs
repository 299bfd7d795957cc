/// <summary>
/// This class contains all data to save a Observatory interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class ObservatorySave : InteractiveObjectSave
{
    //Required functions
    public ObservatorySave() { }

    /// <summary>
    /// Must stay "Observatory" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "Observatory";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new ObservatorySave();
    }
}
