/// <summary>
/// This class contains all data to save a ScienceBoard interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class ScienceBoardSave : InteractiveObjectSave
{
    //Required functions
    public ScienceBoardSave() { }

    /// <summary>
    /// Must stay "ScienceBoard" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "ScienceBoard";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new ScienceBoardSave();
    }
}
