/// <summary>
/// This class contains all data to save a WaterWheel interactive object. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class. Static data should be kept in the
/// definition.
/// </summary>
public class WaterWheelSave : InteractiveObjectSave
{
    //Required functions
    public WaterWheelSave() { }

    /// <summary>
    /// Must stay "WaterWheel" to match CreateFromJson.
    /// </summary>
    public override string objectType
    {
        get
        {
            return "WaterWheel";
        }
    }

    public override string ToJson()
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this);
    }

    protected override InteractiveObjectSave CreateInstanceForClone()
    {
        return new WaterWheelSave();
    }
}
