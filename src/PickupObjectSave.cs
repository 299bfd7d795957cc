/// <summary>
/// This class contains all data to save a PickupObject interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class PickupObjectSave : InteractiveObjectSave
{
    //Data to save
    public bool used;

    //Required functions
    public PickupObjectSave() { }

    /// <summary>
    /// Must stay "PickupObject" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "PickupObject";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new PickupObjectSave();
    }

    public override InteractiveObjectSave Clone()
    {
        var t = (PickupObjectSave)base.Clone();

        //Copy variables to save
        t.used = this.used;
        return t;
    }

    public override void Set(InteractiveObjectSave other)
    {
        PickupObjectSave o = other as PickupObjectSave;
        if (o == null)
        {
            DebugTool.LogError("Setting from bad object type, PickupObjectSave expected");
            return;
        }
        base.Set(o);
        this.used = o.used;
    }
}
