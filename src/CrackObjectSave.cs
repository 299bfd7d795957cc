/// <summary>
/// This class contains all data to save a CrackObject interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class CrackObjectSave : InteractiveObjectSave
{
    //Data to save
    public System.DateTime lastChecked;
    public System.DateTime lastShown;

    //Required functions
    public CrackObjectSave() { }

    /// <summary>
    /// Must stay "CrackSource" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "CrackSource";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new CrackObjectSave();
    }

    public override InteractiveObjectSave Clone()
    {
        var t = (CrackObjectSave)base.Clone();

        //Copy variables to save
        t.lastChecked = this.lastChecked;
        t.lastShown = this.lastShown;
        return t;
    }

    public override void Set(InteractiveObjectSave other)
    {
        CrackObjectSave o = other as CrackObjectSave;
        if (o == null)
        {
            DebugTool.LogError("Setting from bad object type, CrackObjectSave expected");
            return;
        }
        base.Set(o);
        this.lastChecked = o.lastChecked;
        this.lastShown = o.lastShown;
    }
}
