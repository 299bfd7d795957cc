/// <summary>
/// Interactive object holding a reference to its mother villager, typed as "VillagerBaby".
/// </summary>
public class VillagerBaby : InteractiveObject {
  public Villager mother;
  public override string ObjectType {
    get {
      return "VillagerBaby";
    }
  }
}
