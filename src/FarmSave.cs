/// <summary>
/// This class contains all data to save a Farm interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class FarmSave : InteractiveObjectSave
{
    //Data to save
    public int cropCount = 0;

    //Required functions
    public FarmSave() { }

    /// <summary>
    /// Must stay "farm" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "farm";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    /// <summary>
    /// Needed so the FarmSave cast in Clone succeeds.
    /// </summary>
    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new FarmSave();
    }

    public override InteractiveObjectSave Clone()
    {
        var t = (FarmSave)base.Clone();

        //Copy variables to save
        t.cropCount = this.cropCount;
        return t;
    }

    /// <summary>
    /// Any type other than FarmSave is logged and ignored.
    /// </summary>
    public override void Set(InteractiveObjectSave other)
    {
        FarmSave o = other as FarmSave;
        if (o == null)
        {
            DebugTool.LogError("Setting from bad object type, FarmSave expected");
            return;
        }
        base.Set(o);
        this.cropCount = o.cropCount;
    }
}
