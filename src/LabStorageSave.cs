/// <summary>
/// This class contains all data to save a LabStorage interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class LabStorageSave : InteractiveObjectSave
{
    //Required functions
    public LabStorageSave() { }

    public bool hasNecklacePart2;

    /// <summary>
    /// Must stay "LabStorage" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "LabStorage";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new LabStorageSave();
    }
}
