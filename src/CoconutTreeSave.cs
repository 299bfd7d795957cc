using Newtonsoft.Json;
using System;

/// <summary>
/// This class contains all data to save a CoconutTree interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
[Serializable]
public class CoconutTreeSave : InteractiveObjectSave
{
    //Data to save
    public int coconutCount = GameSettings.coconutStartingAmount;

    //Required functions
    public CoconutTreeSave() { }

    /// <summary>
    /// This value selects the class in CreateFromJson; renaming it breaks loading of existing
    /// saves.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "coconuttree";
        }
    }

    public override string ToJson()
    {
        return JsonConvert.SerializeObject(this);
    }

    /// <summary>
    /// Needed so that base.Clone returns an object the cast in Clone can accept.
    /// </summary>
    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new CoconutTreeSave();
    }

    public override InteractiveObjectSave Clone()
    {
        var t = (CoconutTreeSave)base.Clone();
        //Copy variables to save
        t.coconutCount = this.coconutCount;
        return t;
    }

    /// <summary>
    /// The wrong type is logged and ignored, leaving this object unchanged.
    /// </summary>
    public override void Set(InteractiveObjectSave other)
    {
        CoconutTreeSave o = other as CoconutTreeSave;
        if (o == null)
        {
            DebugTool.LogError("Setting from bad object type, CoconutTreeSave expected");
            return;
        }
        base.Set(o);
        this.coconutCount = o.coconutCount;
    }
}
