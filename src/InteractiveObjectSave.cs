/*
 * Base record for saved interactive objects, extending a string-keyed save dictionary value with
 * an objectType tag. Loading goes through CreateFromJson, which first reads the JSON as the base
 * type only to learn objectType, then reads the same text again as the matching subclass so that
 * subclass fields are filled. Subclasses write the tag back out because serializing them includes
 * their objectType getter. Cloning uses a factory method so that each subclass receives an
 * instance of its own type, copies its extra fields after the base has copied id and listIndex,
 * and Set copies only id at this level.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

/// <summary>
/// This class contains all data related to a saved interactive object of a given type. Any information that is dynamic and
/// could be changed by the player in gameplay should be in this class.
/// </summary>
[Serializable]
public class InteractiveObjectSave : SaveObjectDictionaryValue<string>
{
    /// <summary>
    /// The JSON reader uses this parameterless constructor in the first pass of CreateFromJson, and
    /// the base CreateInstanceForClone uses it as well.
    /// </summary>
    public InteractiveObjectSave() { }

    /// <summary>
    /// The setter lets the base-type read capture the tag from JSON. Subclasses override it with a
    /// fixed string such as "coconuttree" or "CraftHut".
    /// </summary>
    public virtual string objectType { get; set; }

    /// <summary>
    /// A base instance is not meant to be written out, so this logs an error that includes the id
    /// and returns an empty JSON object.
    /// </summary>
    public override string ToJson()
    {
        DebugTool.LogError("This class is not meant to be used with serialization, inherit from it instead please. " + this.id);
        return "{}";
    }

    /// <summary>
    /// Two-pass load. If the first parse yields null (for example, the text "null"), it logs and
    /// returns null. Otherwise it returns the subclass chosen by objectType, or the base object
    /// itself when the tag is unknown or missing.
    /// </summary>
    public static InteractiveObjectSave CreateFromJson(string json)
    {
        // This pass only discovers the tag. Any field that belongs only to a subclass is dropped
        // here, which is why the matched case parses the text a second time.
        InteractiveObjectSave save = JsonConvert.DeserializeObject<InteractiveObjectSave>(json);
        if (save == null)
        {
            DebugTool.LogError("Couldn't create interactive object save.");
            return null;
        }
        // Each case string must match a subclass's objectType exactly, including case:
        // "coconuttree" and "farm" are lowercase, while "CraftHut" and most others are PascalCase.
        // A new save type with no case here loads as the base class and loses its own fields.
        switch (save.objectType)
        {
            case "coconuttree":
                return JsonConvert.DeserializeObject<CoconutTreeSave>(json);
            case "CraftHut":
                return JsonConvert.DeserializeObject<CraftHutSave>(json);
            case "FirePit":
                return JsonConvert.DeserializeObject<FirePitSave>(json);
            case "AppleTreeCraft":
                return JsonConvert.DeserializeObject<AppleTreeCraftSave>(json);
            case "ConstructionTable":
                return JsonConvert.DeserializeObject<ConstructionTableSave>(json);
            case "GatherSource":
                return JsonConvert.DeserializeObject<GatheringSourceSave>(json);
            case "AppleTreeGarden":
                return JsonConvert.DeserializeObject<AppleTreeGardenSave>(json);
            case "CrackSource":
                return JsonConvert.DeserializeObject<CrackObjectSave>(json);
            // Two tags share one type here: both load as BreedingHutSave.
            case "RepairableHut":
            case "BreedingHut":
                return JsonConvert.DeserializeObject<BreedingHutSave>(json);
            case "ResidenceHut":
                return JsonConvert.DeserializeObject<ResidenceHutSave>(json);
            case "ObjectStateChange":
                return JsonConvert.DeserializeObject<ObjectStateChangeSave>(json);
            // Both tags load as PickupObjectSave.
            case "PickupObject":
            case "HotRockEye":
                return JsonConvert.DeserializeObject<PickupObjectSave>(json);
            case "KrakenStatue":
                return JsonConvert.DeserializeObject<KrakenStatueSave>(json);
            case "PondCover":
                return JsonConvert.DeserializeObject<PondCoverSave>(json);
            // SPECIAL OBJECTS
            case "Pedestal":
                return JsonConvert.DeserializeObject<PedestalSave>(json);
            case "StatueBase":
                return JsonConvert.DeserializeObject<StatueBaseSave>(json);
            case "farm":
                return JsonConvert.DeserializeObject<FarmSave>(json);
            case "ScienceBoard":
                return JsonConvert.DeserializeObject<ScienceBoardSave>(json);
            case "WaterWheel":
                return JsonConvert.DeserializeObject<WaterWheelSave>(json);
            case "Garden":
                return JsonConvert.DeserializeObject<GardenSave>(json);
            case "Oven":
                return JsonConvert.DeserializeObject<OvenSave>(json);
            case "DinnerTable":
                return JsonConvert.DeserializeObject<DinnerTableSave>(json);
            case "ClayHut":
                return JsonConvert.DeserializeObject<ClayHutSave>(json);
            case "Anvil":
                return JsonConvert.DeserializeObject<AnvilSave>(json);
            case "WallRuby":
                return JsonConvert.DeserializeObject<WallRubySave>(json);
            case "SnakeNest":
                return JsonConvert.DeserializeObject<SnakeNestSave>(json);
            case "CookingPot":
                return JsonConvert.DeserializeObject<CookingPotSave>(json);
            case "ClothingHut":
                return JsonConvert.DeserializeObject<ClothingHutSave>(json);
            case "TreeOfLife":
                return JsonConvert.DeserializeObject<TreeOfLifeSave>(json);
            case "Goldpan":
                return JsonConvert.DeserializeObject<GoldpanSave>(json);
            case "LabStorage":
                return JsonConvert.DeserializeObject<LabStorageSave>(json);
            case "ChristmasLightbulbs":
                return JsonConvert.DeserializeObject<ChristmasLightbulbSave>(json);
            case "Docks":
                return JsonConvert.DeserializeObject<DocksSave>(json);
            case "KrakenDebris":
                return JsonConvert.DeserializeObject<KrakenDesbrisSave>(json);
            case "Mural":
                return JsonConvert.DeserializeObject<MuralSave>(json);
            case "Scarecrow":
                return JsonConvert.DeserializeObject<ScarecrowSave>(json);
            case "ScarecrowPumpkin":
                return JsonConvert.DeserializeObject<ScarecrowPumpkinSave>(json);
            case "ScarecrowHay":
                return JsonConvert.DeserializeObject<ScarecrowHaySave>(json);
            case "Digsite":
                return JsonConvert.DeserializeObject<DigsiteSave>(json);
            case "Riverbass":
                return JsonConvert.DeserializeObject<RiverbassSave>(json);
            case "Bear":
                return JsonConvert.DeserializeObject<BearSave>(json);
            case "Observatory":
                return JsonConvert.DeserializeObject<ObservatorySave>(json);
            case "HealingHut":
                return JsonConvert.DeserializeObject<HealingHutSave>(json);
            case "School":
                return JsonConvert.DeserializeObject<SchoolSave>(json);
            case "KrakenGarden":
                return JsonConvert.DeserializeObject<KrakenGardenSave>(json);
            case "KrakenGardenPot":
                return JsonConvert.DeserializeObject<KrakenGardenPotSave>(json);
            case "Reservoir":
                return JsonConvert.DeserializeObject<ReservoirSave>(json);
            // SPECIAL OBJECTS
            case "OilWater":
                return JsonConvert.DeserializeObject<OilWaterSave>(json);
            case "FlyingSquirrel":
                return JsonConvert.DeserializeObject<FlyingSquirrelSave>(json);
            case "LavastoneGenerator":
                return JsonConvert.DeserializeObject<LavastoneGeneratorSave>(json);
            // An unmatched or null tag keeps the first-pass base object, which holds only
            // base-level data.
            default:
                return save;
        }
    }

    /// <summary>
    /// Subclasses override this to return a new instance of their own type, so the cast in their
    /// Clone override succeeds.
    /// </summary>
    protected virtual InteractiveObjectSave CreateInstanceForClone()
    {
        return new InteractiveObjectSave();
    }

    /// <summary>
    /// Copies id and listIndex only. Overrides call this first, cast the result to their own type
    /// and then copy their own fields; for example, CoconutTreeSave adds coconutCount.
    /// </summary>
    public virtual InteractiveObjectSave Clone()
    {
        InteractiveObjectSave obj = CreateInstanceForClone();
        obj.id = this.id;
        obj.listIndex = this.listIndex;
        return obj;
    }

    /// <summary>
    /// Unlike Clone, this copies id but not listIndex, so the target keeps its own list position.
    /// Null input is logged and leaves the target unchanged.
    /// </summary>
    public virtual void Set(InteractiveObjectSave other)
    {
        if (other == null)
        {
            DebugTool.LogError("Setting from bad object");
            return;
        }
        this.id = other.id;
    }
}
