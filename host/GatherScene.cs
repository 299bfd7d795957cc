// The gathering part of the game screen: on the island, the water source, the mine rock and a vine
// that villagers gather from, and the clay, fire and air sources that drop pickups by themselves;
// the pickups' prefabs; and on the canvas the menu that shows a crafting resource found the first
// time, closed by its Close button or the back key.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildGather(Transform island, Transform canvas)
	{
		IslandObject<ResourceGatheringSpot>(island, "waterSource", new Vector3(-200f, -150f, 0f));
		IslandObject<MinerockGatheringSpot>(island, "minerockb", new Vector3(200f, -150f, 0f));
		IslandObject<VineResourceGatheringSpot>(island, "vine1", new Vector3(600f, 200f, 0f));
		IslandObject<ResourceGeneratingSpot>(island, "claySource", new Vector3(-200f, -300f, 0f));
		IslandObject<ResourceGeneratingSpot>(island, "fireSource", new Vector3(400f, 700f, 0f));
		IslandObject<ResourceGeneratingSpot>(island, "airSource", new Vector3(-400f, 900f, 0f));
		Pickup<CollectibleResource>("clay_resource");
		Pickup<FireAmberResource>("fire_resource");
		Pickup<WhirlWindResource>("air_resource");

		GameObject go = Make("NewCraftingElementMenu", canvas, typeof(RectTransform), typeof(NewCraftingElementMenu));
		GameObject close = Make("Close", go.transform, typeof(Button));
		close.GetComponent<Button>().onClick.AddPersistentListener(go.GetComponent<NewCraftingElementMenu>(), "Hide");
		Activate(close);
		Activate(go);
	}

	/// <summary>
	/// A pickup the sources drop, named and identified after the item it gives.
	/// </summary>
	static void Pickup<T>(string item) where T : CollectibleResource
	{
		GameObject prefab = Prefab(item, typeof(T));
		Set(prefab.GetComponent<T>(), "m_identifier", item);
		Resources.Register("CraftingResources/" + item, prefab);
	}
}
