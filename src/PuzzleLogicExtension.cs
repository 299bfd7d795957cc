/*
 * Evaluates one puzzle statement against live game state: ConditionMet reads the value named by
 * the statement's objectId and referenceName, then compares it with referenceValue under the
 * statement's condition. The value comes from one of three sources. These are the village chief
 * flag, saved inventory for ids ending in "_resource", or an island object found through
 * Island.instance and dispatched on its ObjectType string. Each read also records a value kind;
 * booleans are then folded into 1 or 0, and the reference string is parsed by the matching
 * Get...Reference helper and compared as text, float or int. Unknown object types, an absent
 * target (except under not_equal) and unmatched conditions give false.
 */
using UnityEngine;

/// <summary>
/// Stateless extension helpers on PuzzleLogicStatement; every method reads only the statement's
/// objectId, referenceName, referenceValue and condition plus shared game singletons.
/// </summary>
public static class PuzzleLogicExtension {
	/// <summary>
	/// Kind of the value read from the game. boolean is rewritten to integer before any comparison,
	/// so only integer, number and text reach the compare switches; integer is also the kind left
	/// in place when a branch assigns nothing.
	/// </summary>
	public enum ValueType {
		integer,
		number,
		boolean,
		text,
	}

	/// <summary>
	/// Parses referenceValue for number comparisons. float.TryParse reads with the current
	/// culture's number format and sets its out value to 0 on failure, so a null, empty or
	/// unparsable reference such as "abc" compares as 0.0f.
	/// </summary>
	public static float GetFloatReference(this PuzzleLogicStatement puzzle) {
		float f = 0;
		// The success flag is discarded on purpose; only the out value is returned, which is 0
		// when parsing fails.
		float.TryParse(puzzle.referenceValue, out f);
		return f;
	}

	/// <summary>
	/// Parses referenceValue for integer comparisons. A fractional text such as "2.5", or a number
	/// outside the int range, fails to parse and yields 0, so it compares as zero rather than
	/// raising.
	/// </summary>
	public static int GetIntReference(this PuzzleLogicStatement puzzle) {
		int f = 0;
		int.TryParse(puzzle.referenceValue, out f);
		return f;
	}

	/// <summary>
	/// Reads referenceValue as a boolean but returns 1 or 0 so ConditionMet can compare booleans in
	/// its integer branch. bool.TryParse accepts "true" or "false" in any letter case with
	/// surrounding whitespace; anything else, including "1" or "yes", gives false and therefore 0.
	/// </summary>
	public static int GetBoolReference(this PuzzleLogicStatement puzzle) {
		bool b = false;
		bool.TryParse(puzzle.referenceValue, out b);
		return b ? 1 : 0;
	}

    /// <summary>
    /// Returns whether the game value named by objectId and referenceName satisfies condition
    /// against referenceValue. It first fills one of the typed locals below and sets valueType,
    /// then normalises booleans and compares. Paths that cannot produce a value usually return
    /// false straight away, but several branches instead fall through with the defaults, as noted
    /// on each.
    /// </summary>
    public static bool ConditionMet(this PuzzleLogicStatement puzzle) {
        // The target is looked up for every statement, even those later answered by the chief or
        // resource branches, because the exists test and the object branch both rely on it.
        var target = Island.instance.GetTarget(puzzle.objectId);

        // exists ignores referenceValue entirely: not_equal asks that no object with this id is
        // found, and every other condition, including greater or lesser, asks that one is found.
        if (puzzle.referenceName == "exists") {
            if (puzzle.condition == PuzzleLogicStatement.Condition.not_equal) {
                return target == null;
            } else {
                return target != null;
            }
        }

        // These defaults matter: a branch that matches an object type but assigns nothing leaves
        // integer kind with value 0, which is then compared against the parsed integer reference.
        ValueType valueType = ValueType.integer;
        int intValue = 0;
        float floatValue = 0;
        string stringValue = string.Empty;
        bool boolValue = false;

        // Set only by the ScienceBoard, MetalPedestal and StonePedestal branches, to record that
        // the cast to the concrete type succeeded; only one case runs, so the flag is never shared
        // between them.
        bool found = false;

        // Tested before the suffix check and without looking at target, so it answers even when no
        // island object carries this id.
        if (puzzle.objectId == "has chief") {
            valueType = ValueType.boolean;
            boolValue = VillagerManager.instance.VillageHasChief();
        } else if (puzzle.objectId.EndsWith("_resource")) {
            // Only this reference name asks whether the id is present as a key in the saved
            // inventory, regardless of how many are held.
            if (puzzle.referenceName == "crafting resource discovered") {
                valueType = ValueType.boolean;
                boolValue = GameSave.InventoryItems.HasObjectKey(puzzle.objectId);
            } else {
                // Every other reference name, whatever its text, reads the stored item count.
                valueType = ValueType.integer;
                intValue = GameSave.GetItemCount(puzzle.objectId);
            }
        } else {
            // With no object found, every condition is false except not_equal, which is true; the
            // target must be non-null for any of the casts below to be read.
            if (target == null) {
                return puzzle.condition == PuzzleLogicStatement.Condition.not_equal;
            }

            // ObjectType is matched by exact, case-sensitive string; each case casts the target
            // with as to its concrete class and an inner switch on referenceName chooses the
            // getter and the value kind.
            switch (target.ObjectType) {
            case "coconuttree":
                var coconutTree = target as CoconutTree;

                // Only count is understood for this type; any other reference name ends the
                // evaluation as false.
                switch (puzzle.referenceName) {
                case "count":
                    valueType = ValueType.integer;
                    intValue = coconutTree.CoconutsRemaining;
                    break;
                default:
                    return false;
                }
                break;

            case "CraftHut":
                var craftHut = target as CraftHut;

                switch (puzzle.referenceName) {
                case "progress":
                    valueType = ValueType.integer;
                    intValue = craftHut.GetProgress();
                    break;

                // completed is derived, not stored: progress at or above the maximum. With a
                // maximum of 10, progress 10 or 12 gives true and 9 gives false. The hut branches
                // below use the same rule.
                case "completed":
                    valueType = ValueType.boolean;
                    boolValue = craftHut.GetProgress() >= craftHut.GetMaxProgress();
                    break;

                default:
                    return false;
                }
                break;

            case "BreedingHut":
                var breedingHut = target as BreedingHut;

                switch (puzzle.referenceName) {
                case "progress":
                    valueType = ValueType.integer;
                    intValue = breedingHut.GetProgress();
                    break;

                case "completed":
                    valueType = ValueType.boolean;
                    boolValue = breedingHut.GetProgress() >= breedingHut.GetMaxProgress();
                    break;

                default:
                    return false;
                }
                break;

            case "RepairableHut":
                var repairableHutBase = target as RepairableHut;

                // Adds an on fire flag on top of the progress and completed names shared with the
                // other huts.
                switch (puzzle.referenceName) {
                case "progress":
                    valueType = ValueType.integer;
                    intValue = repairableHutBase.GetProgress();
                    break;

                case "completed":
                    valueType = ValueType.boolean;
                    boolValue = repairableHutBase.GetProgress() >= repairableHutBase.GetMaxProgress();
                    break;
                case "on fire":
                    valueType = ValueType.boolean;
                    boolValue = repairableHutBase.IsOnFire();
                    break;

                default:
                    return false;
                }
                break;

            case "ResidenceHut":
                var residenceHut = target as ResidenceHut;

                switch (puzzle.referenceName) {
                case "progress":
                    valueType = ValueType.integer;
                    intValue = residenceHut.GetProgress();
                    break;

                case "completed":
                    valueType = ValueType.boolean;
                    boolValue = residenceHut.GetProgress() >= residenceHut.GetMaxProgress();
                    break;
                case "on fire":
                    valueType = ValueType.boolean;
                    boolValue = residenceHut.IsOnFire();
                    break;
                // Residence huts also expose whether their base stage is built, separate from full
                // completion.
                case "base built":
                    valueType = ValueType.boolean;
                    boolValue = residenceHut.IsBaseBuilt();
                    break;

                default:
                    return false;
                }
                break;

			case "ScienceBoard":
				{
					ScienceBoard sb = target as ScienceBoard;
					// This branch checks the cast: if the target is not a ScienceBoard, found
					// stays false and the found check below returns false.
					if (sb != null) {
						found = true;
						// Each plan name maps to its own completion flag; an unknown name returns
						// false even though the cast succeeded.
						switch (puzzle.referenceName) {
						case "crafthut":
							valueType = ValueType.boolean;
							boolValue = sb.GetCraftHutPlansCompleted();
							break;

						case "waterwheel":
							valueType = ValueType.boolean;
							boolValue = sb.GetWaterWheelCompleted();
							break;

						case "mini statue":
							valueType = ValueType.boolean;
							boolValue = sb.GetMiniStatueCompleted();
							break;

						case "yellow statue":
							valueType = ValueType.boolean;
							boolValue = sb.GetHasYellowStatueCompleted();
							break;

						case "mural":
							valueType = ValueType.boolean;
							boolValue = sb.GetHasMuralPlansCompleted();
							break;

						case "observatory":
							valueType = ValueType.boolean;
							boolValue = sb.GetHasObservatoryPlansCompleted();
							break;

						case "healinghut":
							valueType = ValueType.boolean;
							boolValue = sb.GetHasHealingHutPlansCompleted();
							break;

						case "school":
							valueType = ValueType.boolean;
							boolValue = sb.GetHasSchoolPlansCompleted();
							break;

						case "oil":
							valueType = ValueType.boolean;
							boolValue = sb.GetHasWaterOilPlansCompleted();
							break;

						default:
							return false;
						}
					}
					// found is false here only when the cast failed, because a successful cast
					// sets it before the switch and the default already returned.
					if (!found) return false;
				}
				break;

            case "ObjectStateChange":
                // Targets of this type are matched but never evaluated: an error is logged and the
                // statement is false under every condition.
                DebugTool.LogError("no implementation of object state change in the game?");
                return false;

			// Four independent fire pit flags, each read as a boolean and later compared as 1 or
			// 0.
			case "FirePit":
				var firepit = target as FirePit;
				switch (puzzle.referenceName) {
				case "has husk":
					valueType = ValueType.boolean;
					boolValue = firepit.GetHasHusk();
					break;

				case "has wood":
					valueType = ValueType.boolean;
					boolValue = firepit.GetHasWood();
					break;

				case "started":
					valueType = ValueType.boolean;
					boolValue = firepit.GetStarted();
					break;

				case "is heating":
					valueType = ValueType.boolean;
					boolValue = firepit.GetIsHeating();
					break;

				default:
					return false;
				}
				break;

			case "HotRockEye":
				var hotRock = target as HotRockEye;
				switch (puzzle.referenceName) {
				case "used":
					valueType = ValueType.boolean;
					boolValue = hotRock.GetBeenUsed();
					break;

				case "hot":
					valueType = ValueType.boolean;
					boolValue = hotRock.IsHot();
					break;

				default:
					return false;
				}
				break;

            // Pickup objects answer only whether they have been used.
            case "PickupObject":
                var pickupObject = target as PickupObject;
                switch (puzzle.referenceName) {
                case "used":
                    valueType = ValueType.boolean;
                    boolValue = pickupObject.GetBeenUsed();
                    break;
                default:
                    return false;
                }
                break;

			case "PondCover":
				var pondCover = target as PondCover;
				switch (puzzle.referenceName) {
				// The pond cover state is read as an integer, so referenceValue must hold a
				// number.
				case "state":
					valueType = ValueType.integer;
					intValue = pondCover.GetState();
					break;

				default:
					return false;
				}
				break;

			case "MetalPedestal":
				{
					var foundPedestal = target as MetalPedestal;
					// If the cast fails, nothing is assigned and no found check follows, so
					// evaluation continues with integer kind and value 0 rather than returning
					// false.
					if (foundPedestal != null) {
						found = true;
						switch (puzzle.referenceName) {
						case "repaired":
							valueType = ValueType.boolean;
							boolValue = foundPedestal.GetRepaired();
							break;

                        default:
                            return false;
						}
					}
				}
				break;

			case "StonePedestal":
				{
					var foundStonePedestal = target as StonePedestal;
					// Unlike the metal pedestal, a failed cast here returns false through the
					// found check after the switch.
					if (foundStonePedestal != null) {
						found = true;
						switch (puzzle.referenceName) {
						case "repaired":
							valueType = ValueType.boolean;
							boolValue = foundStonePedestal.GetRepaired();
							break;

                        default:
                            return false;
						}
					}
					if (!found) return false;
				}
				break;

            case "KrakenStatue":
                var kraken = target as KrakenStatue;

                // Each eye has separate delivered and placed flags, so a puzzle can require
                // delivery and placement as distinct steps.
                switch (puzzle.referenceName) {
                case "eye 1 delivered":
                    valueType = ValueType.boolean;
                    boolValue = kraken.GetEye1Delivered();
                    break;

                case "eye 2 delivered":
                    valueType = ValueType.boolean;
                    boolValue = kraken.GetEye2Delivered();
                    break;

                case "eye 1 placed":
                    valueType = ValueType.boolean;
                    boolValue = kraken.GetEye1Placed();
                    break;

                case "eye 2 placed":
                    valueType = ValueType.boolean;
                    boolValue = kraken.GetEye2Placed();
                    break;

                case "has oil":
                    valueType = ValueType.boolean;
                    boolValue = kraken.GetHasOil();
                    break;

                case "oil fire":
                    valueType = ValueType.boolean;
                    boolValue = kraken.GetOilFire();
                    break;
                
                default:
                    return false;
                }
                break;

			case "AppleTreeCraft":
				var appleTreeCraft = target as AppleTreeCraft;

				switch (puzzle.referenceName) {

				case "has root":
					valueType = ValueType.boolean;
					boolValue = appleTreeCraft.HasRoot();
					break;
				// death time is a float and is compared with the float parse of referenceValue,
				// not the integer one.
				case "death time":
					valueType = ValueType.number;
					floatValue = appleTreeCraft.GetDeathTime();
					break;
				case "started":
					valueType = ValueType.boolean;
					boolValue = appleTreeCraft.GetStarted();
					break;
				default:
					return false;
				}
				break;

			case "ConstructionTable":
				var constructionTable = target as ConstructionTable;
				switch (puzzle.referenceName) {
				case "has rib":
					valueType = ValueType.boolean;
					boolValue = constructionTable.GetHasRib();
					break;
				case "has scythe":
					valueType = ValueType.boolean;
					boolValue = constructionTable.GetHasScythe();
					break;
				case "has bonesaw":
					valueType = ValueType.boolean;
					boolValue = constructionTable.GetHasBoneSaw();
					break;
				case "has honeycomb":
					valueType = ValueType.boolean;
					boolValue = constructionTable.GetHasHoneycomb();
					break;
				case "has waterfilter":
					valueType = ValueType.boolean;
					boolValue = constructionTable.GetHasWaterFilter();
					break;

				default:
					return false;
				}
				break;

			case "GatherSource":
				// Targets typed GatherSource are read as ResourceGatheringSpot; both collect times
				// are floats compared with the float reference.
				var gatheringSpot = target as ResourceGatheringSpot;
				switch (puzzle.referenceName) {
				case "next collect":
					valueType = ValueType.number;
					floatValue = gatheringSpot.GetNextCollectTime();
					break;

				case "last collect":
					valueType = ValueType.number;
					floatValue = gatheringSpot.GetLastCollected();
					break;

				default:
					return false;
				}
				break;

			// Targets typed CrackSource are read as GroundCrack and expose only the last shown
			// time.
			case "CrackSource":
				var groundCrack = target as GroundCrack;

				switch (puzzle.referenceName) {
				case "last shown":
					valueType = ValueType.number;
					floatValue = groundCrack.GetLastShown();
					break;

				default:
					return false;
				}
				break;

			// Statue parts pair a boolean presence flag with a float duration for how long each
			// part has been revealed.
			case "StatueBase":
				var statue = target as StatueBase;
				switch (puzzle.referenceName) {
				case "revealed":
					valueType = ValueType.boolean;
					boolValue = statue.GetRevealed();
					break;

				case "part a":
					valueType = ValueType.boolean;
					boolValue = statue.GetPartA();
					break;
				case "part a revealed for":
					valueType = ValueType.number;
					floatValue = statue.GetPartARevealedFor();
					break;

				case "part b":
					valueType = ValueType.boolean;
					boolValue = statue.GetPartB();
					break;
				case "part b revealed for":
					valueType = ValueType.number;
					floatValue = statue.GetPartBRevealedFor();
					break;

				case "part c":
					valueType = ValueType.boolean;
					boolValue = statue.GetPartC();
					break;
				case "part c revealed for":
					valueType = ValueType.number;
					floatValue = statue.GetPartCRevealedFor();
					break;
				case "has glass":
					valueType = ValueType.boolean;
					boolValue = statue.GetHasGlass();
					break;

				default:
					return false;
				}
				break;

			// The garden apple tree mixes one boolean with three float timings; an unknown name
			// returns false.
			case "AppleTreeGarden":
				var appleTreeGarden = target as AppleTreeGarden;
				switch (puzzle.referenceName) {
				case "time until grown":
					valueType = ValueType.number;
					floatValue = appleTreeGarden.GetTimeUntilGrown();
					break;

				case "planted":
					valueType = ValueType.boolean;
					boolValue = appleTreeGarden.GetTreePlanted();
					break;

				case "next collect":
					valueType = ValueType.number;
					floatValue = appleTreeGarden.GetNextCollectTime();
					break;

				case "last collect":
					valueType = ValueType.number;
					floatValue = appleTreeGarden.GetLastCollected();
					break;

				default:
					return false;
				}
				break;

			case "WaterWheel":
				var waterWheel = target as WaterWheel;
				// This switch has no default, so an unknown reference name keeps the integer 0
				// defaults instead of returning false.
				switch (puzzle.referenceName) {
				case "state":
					valueType = ValueType.integer;
					// The state is cast to its integer value, so referenceValue must give the
					// number of the state, not its name.
					intValue = (int)waterWheel.GetState();
					break;
				}
				break;

			case "Garden":
				var gardenSpot = target as GardenSpot;

				// No default here: an unknown name falls through to the integer 0 comparison. Crop
				// states are text, puzzle crop flags are booleans, and grow or dry times are
				// floats.
				switch (puzzle.referenceName) {
				case "time until dry":
					valueType = ValueType.number;
					floatValue = gardenSpot.GetTimeUntilDry();
					break;

				case "tree planted":
					valueType = ValueType.boolean;
					boolValue = gardenSpot.GetTreePlanted();
					break;

				case "cleaned":
					valueType = ValueType.boolean;
					boolValue = gardenSpot.GetCleaned();
					break;

				case "rhubarb state":
					valueType = ValueType.text;
					// The state becomes text through EnumConvert.ToStringName, and the text branch
					// below compares it with referenceValue, so the reference must match the text
					// that conversion produces.
					stringValue = EnumConvert.ToStringName(gardenSpot.GetRhubarbState());
					break;

				case "strawberry state":
					valueType = ValueType.text;
					stringValue = EnumConvert.ToStringName(gardenSpot.GetStrawberryState());
					break;

				case "blueberry state":
					valueType = ValueType.text;
					stringValue = EnumConvert.ToStringName(gardenSpot.GetBlueberryState());
					break;

				case "puzzle rhubarb":
					valueType = ValueType.boolean;
					boolValue = gardenSpot.GetPuzzleRhubarb();
					break;

				case "puzzle strawberry":
					valueType = ValueType.boolean;
					boolValue = gardenSpot.GetPuzzleStrawberry();
					break;

				case "puzzle blueberry":
					valueType = ValueType.boolean;
					boolValue = gardenSpot.GetPuzzleBlueberry();
					break;

				case "rhubarb time until grown":
					valueType = ValueType.number;
					floatValue = gardenSpot.GetRhubarbTimeUntilGrown();
					break;

				case "strawberry time until grown":
					valueType = ValueType.number;
					floatValue = gardenSpot.GetStrawberryTimeUntilGrown();
					break;

				case "blueberry time until grown":
					valueType = ValueType.number;
					floatValue = gardenSpot.GetBlueberryTimeUntilGrown();
					break;

				}
				break;


			case "DinnerTable":
				var dinnerTable = target as DinnerTable;

				// No default here either; an unknown name is compared as integer 0.
				switch (puzzle.referenceName) {

				case "has dough":
					valueType = ValueType.boolean;
					boolValue = dinnerTable.GetHasDough();
					break;

				case "has apple":
					valueType = ValueType.boolean;
					boolValue = dinnerTable.GetHasApple();
					break;

				case "has rhubarb":
					valueType = ValueType.boolean;
					boolValue = dinnerTable.GetHasRhubarb();
					break;

				case "has uncooked pie":
					valueType = ValueType.boolean;
					boolValue = dinnerTable.GetHasUncookedPie();
					break;

				case "has cooked pie":
					valueType = ValueType.boolean;
					// True while at least one pie piece remains, e.g. 2 pieces gives true and 0
					// gives false; cooked pie pieces below exposes the count itself.
					boolValue = dinnerTable.GetCookedPie() > 0;
					break;

				case "has cooked pie once":
					valueType = ValueType.boolean;
					boolValue = dinnerTable.GetCookedPieOnce();
					break;

				case "cooked pie pieces":
					valueType = ValueType.integer;
					intValue = dinnerTable.GetCookedPie();
					break;

				case "stew bowl":
					valueType = ValueType.integer;
					intValue = dinnerTable.GetStewBowls();
					break;

				case "stew all eaten":
					valueType = ValueType.boolean;
					boolValue = dinnerTable.GetStewAllEaten();
					break;

				case "has fish":
					valueType = ValueType.boolean;
					boolValue = dinnerTable.GetHasFish();
					break;

				case "has uncooked fish pie":
					valueType = ValueType.boolean;
					boolValue = dinnerTable.GetHasUncookedFishPie();
					break;

				// Despite the has prefix this is read as an integer count, so a reference of
				// "true" parses as integer 0; a number such as "1" is needed.
				case "has cooked fish pie":
					valueType = ValueType.integer;
					intValue = dinnerTable.GetCookedFishPie();
					break;
				}
				break;

			case "Oven":
				var oven = target as OvenSpot;

				// No default: an unknown name is compared as integer 0. The loaded item and result
				// are compared as text.
				switch (puzzle.referenceName) {
				case "time left":
					valueType = ValueType.number;
					floatValue = oven.GetTimeUntilReady();
					break;

				case "hot":
					valueType = ValueType.boolean;
					boolValue = oven.GetFurnaceHot();
					break;

				case "loaded":
					valueType = ValueType.boolean;
					boolValue = oven.GetFurnaceLoaded();
					break;

				case "item":
					valueType = ValueType.text;
					stringValue = oven.GetLoadedItem();
					break;

				case "result":
					valueType = ValueType.text;
					stringValue = oven.GetResultItem();
					break;
				}
				break;

			case "ClayHut":
				var clayHut = target as ClayHut;

				// Brick count and bricks needed are separate integers, so a puzzle compares each
				// with a fixed number rather than with each other.
				switch (puzzle.referenceName) {
				case "completed":
					valueType = ValueType.boolean;
					boolValue = clayHut.GetCompleted();
					break;

				case "clay bricks":
					valueType = ValueType.integer;
					intValue = clayHut.GetClayBricks();
					break;

				case "clay bricks needed":
					valueType = ValueType.integer;
					intValue = clayHut.GetClayBricksNeeded();
					break;
				}
				break;

			case "SnakeNest":
				var snakeNest = target as SnakeNest;

				// Hatch time is a float; the other snake nest names are booleans. No default here.
				switch (puzzle.referenceName) {
				case "moved":
					valueType = ValueType.boolean;
					boolValue = snakeNest.GetMoved();
					break;

				case "seconds until hatched":
					valueType = ValueType.number;
					floatValue = snakeNest.GetTimeUntilHatched();
					break;

				case "has eggs":
					valueType = ValueType.boolean;
					boolValue = snakeNest.GetHasEggs();
					break;

				case "has poisoned":
					valueType = ValueType.boolean;
					boolValue = snakeNest.GetHasPoisoned();
					break;

				case "has antidote":
					valueType = ValueType.boolean;
					boolValue = snakeNest.GetHasAntidote();
					break;
				}
				break;
			// From this branch through the Reservoir branch, each object type either ends its
			// inner switch with default: break or has no default, so an unknown reference name is
			// compared as integer 0 against the parsed integer reference instead of returning
			// false.
			case "CookingPot":
				var cookingPot = target as CookingPot;
				switch (puzzle.referenceName) {
				case "has soapyherb":
					valueType = ValueType.boolean;
					boolValue = cookingPot.GetHasSoapyHerb();
					break;

				case "has spicyherb":
					valueType = ValueType.boolean;
					boolValue = cookingPot.GetHasSpicyHerb();
					break;

				case "has sweetherb":
					valueType = ValueType.boolean;
					boolValue = cookingPot.GetHasSweetHerb();
					break;

				case "has water":
					valueType = ValueType.boolean;
					boolValue = cookingPot.GetHasWater();
					break;

				case "has mixed":
					valueType = ValueType.boolean;
					boolValue = cookingPot.GetHasMixed();
					break;

				case "has heat":
					valueType = ValueType.boolean;
					boolValue = cookingPot.GetHasHeat();
					break;

				case "ready to mix":
					valueType = ValueType.boolean;
					boolValue = cookingPot.GetIsReadyToMix();
					break;

				case "time until ready":
					valueType = ValueType.number;
					floatValue = cookingPot.GetTimeUntilReady();
					break;

				default:
					break;
				}
				break;

			case "ClothingHut":
				var clothingHut = target as ClothingHut;
				switch (puzzle.referenceName) {
				case "progress":
					valueType = ValueType.integer;
					intValue = clothingHut.GetProgress();
					break;

				case "completed":
					valueType = ValueType.boolean;
					boolValue = clothingHut.GetProgress() >= clothingHut.GetMaxProgress();
					break;

				case "braid":
					valueType = ValueType.integer;
					// The braid state is cast to its integer value for integer comparison.
					intValue = (int)clothingHut.GetBraidState();
					break;

				default:
					break;
				}
				break;

			case "TreeOfLife":
				var treeOfLife = target as TreeOfLife;
				switch (puzzle.referenceName) {

				case "has braid":
					valueType = ValueType.boolean;
					boolValue = treeOfLife.GetHasBraid();
					break;

				case "moss cleared":
					valueType = ValueType.boolean;
					boolValue = treeOfLife.GetClearedMoss();
					break;

				default:
					break;
				}
				break;

			// nuggets and nuggets needed are separate integers; activated and used are booleans.
			case "Goldpan":
				var goldPan = target as Goldpan;
				switch (puzzle.referenceName) {
				case "activated":
					valueType = ValueType.boolean;
					boolValue = goldPan.GetIsActive();
					break;

				case "nuggets":
					valueType = ValueType.integer;
					intValue = goldPan.GetNuggetsFound();
					break;

				case "nuggets needed":
					valueType = ValueType.integer;
					intValue = goldPan.GetNuggetsNeeded();
					break;

				case "used":
					valueType = ValueType.boolean;
					boolValue = goldPan.GetUsed();
					break;

				default:
					break;
				}
				break;

			case "LabStorage":
				var labStorage = target as LabStorage;
				switch (puzzle.referenceName) {

				case "necklace part 1":
					valueType = ValueType.boolean;
					boolValue = labStorage.GetHasNecklacePart1();
					break;

				case "necklace part 2":
					valueType = ValueType.boolean;
					boolValue = labStorage.GetHasNecklacePart2();
					break;

				case "necklace part 3":
					valueType = ValueType.boolean;
					boolValue = labStorage.GetHasNecklacePart3();
					break;

				case "full necklace":
					valueType = ValueType.boolean;
					boolValue = labStorage.GetHasFullNecklace();
					break;

				default:
					break;
				}
				break;

			case "Docks":
				var docks = target as Docks;

				switch (puzzle.referenceName) {

				case "wood gathered":
					valueType = ValueType.integer;
					intValue = docks.GetWoodGathered();
					break;

				case "wood fixed":
					valueType = ValueType.integer;
					intValue = docks.GetWoodFixed();
					break;

				case "wood needed":
					valueType = ValueType.integer;
					intValue = docks.GetWoodNeededToFix();
					break;

				default:
					break;
				}
				break;

			case "KrakenDebris":
				var krakenDebris = target as KrakenDebris;

				switch (puzzle.referenceName) {
				case "rocks left":
					valueType = ValueType.integer;
					intValue = krakenDebris.GetRocksLeft();
					break;

				case "rocks used":
					valueType = ValueType.integer;
					intValue = krakenDebris.GetRocksUsed();
					break;

				default:
					break;
				}
				break;

			case "Mural":
				var mural = target as Mural;
				switch (puzzle.referenceName) {
				case "state":
					valueType = ValueType.integer;
					// The mural state is read through GetStateInt as an integer; the paints are
					// independent booleans.
					intValue = mural.GetStateInt();
					break;

				case "red paint":
					valueType = ValueType.boolean;
					boolValue = mural.GetRedPaint();
					break;

				case "blue paint":
					valueType = ValueType.boolean;
					boolValue = mural.GetBluePaint();
					break;

				case "green paint":
					valueType = ValueType.boolean;
					boolValue = mural.GetGreenPaint();
					break;

				default:
					break;
				}
				break;

			case "Scarecrow":
				var scarecrow = target as Scarecrow;
				// Each material has a current count and a needed count; the pumpkin head is a
				// boolean. No default here.
				switch (puzzle.referenceName) {
				case "dead branches":
					valueType = ValueType.integer;
					intValue = scarecrow.GetDeadBranches();
					break;

				case "dead branches needed":
					valueType = ValueType.integer;
					intValue = scarecrow.GetDeadBranchesNeeded();
					break;

				case "straw":
					valueType = ValueType.integer;
					intValue = scarecrow.GetStraws();
					break;

				case "straw needed":
					valueType = ValueType.integer;
					intValue = scarecrow.GetStrawsNeeded();
					break;

				case "ropes":
					valueType = ValueType.integer;
					intValue = scarecrow.GetRopes();
					break;

				case "ropes needed":
					valueType = ValueType.integer;
					intValue = scarecrow.GetRopesNeeded();
					break;

				case "pumpkin head":
					valueType = ValueType.boolean;
					boolValue = scarecrow.GetPumpkin();
					break;
				}
				break;

			case "ScarecrowPumpkin":
				var scarecrowPumpkin = target as ScarecrowPumpkin;

				switch (puzzle.referenceName) {
				case "time planted":
					valueType = ValueType.number;
					// time planted reads the fertilized time and is compared as a float.
					floatValue = scarecrowPumpkin.GetFertilizedTime();
					break;

				case "has grown":
					valueType = ValueType.boolean;
					boolValue = scarecrowPumpkin.GetHasGrown();
					break;

				case "carved":
					valueType = ValueType.boolean;
					boolValue = scarecrowPumpkin.GetFaceCarved();
					break;

				default:
					break;
				}
				break;

			case "Digsite":
				var digsite = target as Digsite;
				// No default: an unknown name is compared as integer 0.
				switch (puzzle.referenceName) {
				case "revealed":
					valueType = ValueType.boolean;
					boolValue = digsite.GetRevealed();
					break;

				case "exploded":
					valueType = ValueType.boolean;
					boolValue = digsite.GetExploded();
					break;
				}
				break;

			case "Bear":
				var bear = target as Bear;

				switch (puzzle.referenceName) {

				case "is away":
					valueType = ValueType.boolean;
					boolValue = bear.GetIsAway();
					break;

				default:
					break;
				}
				break;

			case "Observatory":
				var observatory = target as Observatory;

				// The observatory mixes counts (framing, tree trunk, polish and their needed
				// totals) with booleans for monuments, mirror and completion. No default here.
				switch (puzzle.referenceName) {
				case "framing":
					valueType = ValueType.integer;
					intValue = observatory.GetFraming();
					break;

				case "framing needed":
					valueType = ValueType.integer;
					intValue = observatory.GetFramingNeeded();
					break;

				case "tree trunk":
					valueType = ValueType.integer;
					intValue = observatory.GetTreeTrunkInteger();
					break;

				case "sun monument":
					valueType = ValueType.boolean;
					boolValue = observatory.GetSunMonument();
					break;

				case "moon monument":
					valueType = ValueType.boolean;
					boolValue = observatory.GetMoonMonument();
					break;

				case "has mirror":
					valueType = ValueType.boolean;
					boolValue = observatory.GetHasUnpolishedMirror();
					break;

				case "polish":
					valueType = ValueType.integer;
					intValue = observatory.GetMirrorPolishProgress();
					break;

				case "polish needed":
					valueType = ValueType.integer;
					intValue = observatory.GetMirrorPolishNeeded();
					break;

				case "mirror placed":
					valueType = ValueType.boolean;
					boolValue = observatory.GetMirrorPlaced();
					break;

				case "finished":
					valueType = ValueType.boolean;
					boolValue = observatory.GetFinished();
					break;
				}
				break;

			case "HealingHut":
				{
					var healingHut = target as HealingHut;
					// Checks the cast: on failure the inner break leaves the object switch with
					// the defaults, which the outer break also does, so the statement is compared
					// as integer 0.
					if (healingHut != null) {

						switch (puzzle.referenceName) {
						case "progress":
							valueType = ValueType.integer;
							intValue = healingHut.GetProgress();
							break;

						case "completed":
							valueType = ValueType.boolean;
							boolValue = healingHut.GetProgress() >= healingHut.GetMaxProgress();
							break;
						}
					} else
						break;
				}
				break;

			case "School":
				{
					var school = target as School;
					if (school != null) {
						// Only completed, derived from progress against maximum, and bookcase
						// full, true only when the bookcase state is Full, are read here.
						switch (puzzle.referenceName) {
						case "completed":
							valueType = ValueType.boolean;
							boolValue = school.GetProgress() >= school.GetMaxProgress();
							break;

						case "bookcase full":
							valueType = ValueType.boolean;
							boolValue = school.GetBookcaseState() == School.BookcaseState.Full;
							break;
						}
					}
				}
				break;

			case "KrakenGarden":
				{
					var kGarden = target as KrakenGarden;
					// Reads a mix of properties and getter methods; a failed cast or unknown name
					// leaves the integer 0 defaults.
					if (kGarden != null) {
						switch (puzzle.referenceName) {
						case "basebuilt":
							valueType = ValueType.boolean;
							boolValue = kGarden.BaseBuilt;
							break;
						case "claypots":
							valueType = ValueType.integer;
							intValue = kGarden.GetClayPotsPlaced();
							break;
						case "plantingsoil":
							valueType = ValueType.integer;
							intValue = kGarden.GetPlantingSoilCount();
							break;
						case "has rose":
							valueType = ValueType.boolean;
							boolValue = kGarden.HasRose;
							break;
						case "has tigerlily":
							valueType = ValueType.boolean;
							boolValue = kGarden.HasTigerLily;
							break;
						case "has lotus":
							valueType = ValueType.boolean;
							boolValue = kGarden.HasLotus;
							break;
						case "has blackorchid":
							valueType = ValueType.boolean;
							boolValue = kGarden.HasBlackOrchid;
							break;
						case "has grass":
							valueType = ValueType.boolean;
							boolValue = kGarden.HasGrass;
							break;
                        case "fertilizer":
                            valueType = ValueType.integer;
                            intValue = kGarden.GetFertilizerPlaced();
                            break;
                        case "water":
                            valueType = ValueType.integer;
                            intValue = kGarden.GetWaterPlaced();
                            break;
						}
					}
				}
				break;

			case "OilWater":
				{
					var oilWater = target as WaterOil;
					if (oilWater != null) {
						switch (puzzle.referenceName) {
						case "cemented count":
							valueType = ValueType.integer;
							intValue = oilWater.GetCement();
							break;

						case "sealed":
							valueType = ValueType.boolean;
							boolValue = oilWater.GetSealed();
							break;
						}
						// This break exits the outer object-type switch from inside the if, so the
						// outer break below is reached only when the cast fails.
						break;
					}
				}
				break;

			case "Reservoir":
				{
					var reservoir = target as Reservoir;
					// Counts such as wood, trenches, base progress, wheels and pins are integers
					// with their own needed or all built companions, and completion flags are
					// booleans read as stored. A failed cast keeps the defaults.
					if (reservoir != null) {
						switch (puzzle.referenceName) {
						case "wood total":
							valueType = ValueType.integer;
							intValue = reservoir.GetWoodTotal();
							break;

						case "wood needed":
							valueType = ValueType.integer;
							intValue = reservoir.GetWoodNeededToFix();
							break;

						case "dam built":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetDamBuilt();
							break;

						case "dam destroyed":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetDamRemoved();
							break;

						case "top trench count":
							valueType = ValueType.integer;
							intValue = reservoir.GetTopTrenchDugCount();
							break;

						case "bottom trench count":
							valueType = ValueType.integer;
							intValue = reservoir.GetBottomTrenchDugCount();
							break;

						case "top trench done":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetTopTrenchDone();
							break;

						case "bottom trench done":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetBottomTrenchDone();
							break;

						case "base progress":
							valueType = ValueType.integer;
							intValue = reservoir.GetBaseProgress();
							break;

						case "base progress needed":
							valueType = ValueType.integer;
							intValue = reservoir.GetBaseProgressNeeded();
							break;

						case "ore found":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetHasOre();
							break;

						case "ore used":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetHasOreUsed();
							break;

						case "lead pipe":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetHasLeadPipe();
							break;

						case "water filter":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetHasWaterFilter();
							break;

						case "wheels built":
							valueType = ValueType.integer;
							intValue = reservoir.GetWheelBuilt();
							break;

						case "wheels all built":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetAllWheelsBuilt();
							break;

						case "pins built":
							valueType = ValueType.integer;
							intValue = reservoir.GetPinsInstalled();
							break;

						case "pins all built":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetAllPinsInstalled();
							break;

						case "finished":
							valueType = ValueType.boolean;
							boolValue = reservoir.GetHasFinished();
							break;
						}
					}
				}
				break;
			// Object types not listed here make the statement false.
			default:
				return false;
			}
		}

		//convert bool ref to int ref in case of bool value
		float floatRef = 0.0f; int intRef = 0; string stringRef = string.Empty;
		// Booleans become 1 or 0 and are compared with GetBoolReference, so ordering conditions
		// also work. With reference "false", greater is true exactly when the value is true (1 >
		// 0). With reference "True", equals needs the value to be true.
		if (valueType == ValueType.boolean) {
			valueType = ValueType.integer;
			intValue = boolValue ? 1 : 0;
            intRef = puzzle.GetBoolReference();

        } else if (valueType == ValueType.integer) {
            // Genuine integers use the int parse; number and text references are parsed in their
            // own branches below.
            intRef = puzzle.GetIntReference();
        }

		// Equality uses ordinal ==, while the ordering conditions use string.CompareTo, which
		// compares by the current culture's rules, so equals and the ordering results can differ
		// on text that only differs in case or accents.
		if (valueType == ValueType.text) {
			stringRef = puzzle.referenceValue;
			int compareValue = stringValue.CompareTo (stringRef);

			// A condition not listed here falls out of this switch; text is not number, so it
			// reaches the integer switch below with both intValue and intRef still 0.
			switch (puzzle.condition) {
			case PuzzleLogicStatement.Condition.equals: return stringValue == stringRef;
			case PuzzleLogicStatement.Condition.greater: return compareValue > 0;
			case PuzzleLogicStatement.Condition.greater_or_equal: return compareValue >= 0;
			case PuzzleLogicStatement.Condition.lesser: return compareValue < 0;
			case PuzzleLogicStatement.Condition.lesser_or_equal: return compareValue <= 0;
			case PuzzleLogicStatement.Condition.not_equal: return stringValue != stringRef;
			}
		}

		//value type is not bool/text, steer to compare as number or integer
		if (valueType == ValueType.number) {
            // Example: a death time of 4.5 with reference "3" and condition greater gives 4.5 >
            // 3.0, true. Equality is exact float equality with no tolerance.
            floatRef = puzzle.GetFloatReference();

			switch (puzzle.condition) {
			case PuzzleLogicStatement.Condition.equals: return floatValue == floatRef;
			case PuzzleLogicStatement.Condition.greater: return floatValue > floatRef;
			case PuzzleLogicStatement.Condition.greater_or_equal: return floatValue >= floatRef;
			case PuzzleLogicStatement.Condition.lesser: return floatValue < floatRef;
			case PuzzleLogicStatement.Condition.lesser_or_equal: return floatValue <= floatRef;
			case PuzzleLogicStatement.Condition.not_equal: return floatValue != floatRef;
			}
		} else {
			// Covers original integers, converted booleans and the defaults left by branches that
			// assigned nothing.
			switch (puzzle.condition) {
			case PuzzleLogicStatement.Condition.equals: return intValue == intRef;
			case PuzzleLogicStatement.Condition.greater: return intValue > intRef;
			case PuzzleLogicStatement.Condition.greater_or_equal: return intValue >= intRef;
			case PuzzleLogicStatement.Condition.lesser: return intValue < intRef;
			case PuzzleLogicStatement.Condition.lesser_or_equal: return intValue <= intRef;
			case PuzzleLogicStatement.Condition.not_equal: return intValue != intRef;
			}
		}

		// Reached only when condition matches none of the six handled values in the chosen branch.
		return false;
	}
}
