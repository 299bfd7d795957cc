/// <summary>
/// This class contains all data to save a LabStorage interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class LabStorageSave : InteractiveObjectSave
{
    //Data to save
    public bool hasNecklacePart2;

    //Required functions
    public LabStorageSave() { }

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

    public override InteractiveObjectSave Clone()
    {
        var t = (LabStorageSave)base.Clone();
        t.hasNecklacePart2 = this.hasNecklacePart2;
        return t;
    }

    public override void Set(InteractiveObjectSave other)
    {
        LabStorageSave o = other as LabStorageSave;
        if (o == null)
        {
            DebugTool.LogError("Setting from bad object type, LabStorageSave expected");
            return;
        }
        base.Set(o);
        this.hasNecklacePart2 = o.hasNecklacePart2;
    }
}
