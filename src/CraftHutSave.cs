/// <summary>
/// This class contains all data to save a CraftHut interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class CraftHutSave : InteractiveObjectSave
{
    //Data to save
    public int progress;

    //Required functions
    public CraftHutSave() { }

    /// <summary>
    /// Must stay "CraftHut" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "CraftHut";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    /// <summary>
    /// Needed so the CraftHutSave cast in Clone succeeds.
    /// </summary>
    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new CraftHutSave();
    }

    public override InteractiveObjectSave Clone()
    {
        var t = (CraftHutSave)base.Clone();

        //Copy variables to save
        t.progress = this.progress;
        return t;
    }

    /// <summary>
    /// Any type other than CraftHutSave is logged and ignored; base fields are copied before
    /// progress.
    /// </summary>
    public override void Set(InteractiveObjectSave other)
    {
        CraftHutSave o = other as CraftHutSave;
        if (o == null)
        {
            DebugTool.LogError("Setting from bad object type, CraftHutSave expected");
            return;
        }
        base.Set(o);
        this.progress = o.progress;
    }
}
