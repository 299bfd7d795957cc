/// <summary>
/// This class contains all data to save a Garden interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class GardenSave : InteractiveObjectSave
{
    //Data to save
    public bool cleaned;
    public bool treePlanted;

    //Required functions
    public GardenSave() { }

    /// <summary>
    /// Must stay "Garden" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "Garden";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new GardenSave();
    }

    public override InteractiveObjectSave Clone()
    {
        var t = (GardenSave)base.Clone();

        //Copy variables to save
        t.cleaned = this.cleaned;
        t.treePlanted = this.treePlanted;
        return t;
    }

    public override void Set(InteractiveObjectSave other)
    {
        GardenSave o = other as GardenSave;
        if (o == null)
        {
            DebugTool.LogError("Setting from bad object type, GardenSave expected");
            return;
        }
        base.Set(o);
        this.cleaned = o.cleaned;
        this.treePlanted = o.treePlanted;
    }
}
