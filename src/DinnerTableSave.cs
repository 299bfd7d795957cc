/// <summary>
/// This class contains all data to save a DinnerTable interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class DinnerTableSave : InteractiveObjectSave
{
    //Required functions
    public DinnerTableSave() { }

    /// <summary>
    /// Must stay "DinnerTable" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "DinnerTable";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new DinnerTableSave();
    }
}
