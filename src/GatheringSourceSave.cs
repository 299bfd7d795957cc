/// <summary>
/// This class contains all data to save a GatheringSource interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class GatheringSourceSave : InteractiveObjectSave
{
    //Data to save
    public System.DateTime lastCollect;
    public float nextCollectTime;

    //Required functions
    public GatheringSourceSave() { }

    /// <summary>
    /// Must stay "GatherSource" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "GatherSource";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new GatheringSourceSave();
    }

    public override InteractiveObjectSave Clone()
    {
        var t = (GatheringSourceSave)base.Clone();

        //Copy variables to save
        t.lastCollect = this.lastCollect;
        t.nextCollectTime = this.nextCollectTime;
        return t;
    }

    public override void Set(InteractiveObjectSave other)
    {
        GatheringSourceSave o = other as GatheringSourceSave;
        if (o == null)
        {
            DebugTool.LogError("Setting from bad object type, GatheringSourceSave expected");
            return;
        }
        base.Set(o);
        this.lastCollect = o.lastCollect;
        this.nextCollectTime = o.nextCollectTime;
    }
}
