/// <summary>
/// This class contains all data to save a TreeOfLife interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class TreeOfLifeSave : InteractiveObjectSave
{
    //Required functions
    public TreeOfLifeSave() { }

    /// <summary>
    /// Must stay "TreeOfLife" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "TreeOfLife";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new TreeOfLifeSave();
    }
}
