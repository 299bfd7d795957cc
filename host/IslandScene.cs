// The game screen's island as the scene holds it: the Island with one of each island-object class
// of the build, the villager manager with its villager holder, the drop-off boat, the camera, the
// touch input and the report; and the buttons that move between the menu, game and map screens.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildIsland(GameScreen menu, GameScreen game, GameScreen map, GameControlAccess control)
	{
		ScreenButtons(menu, control, "GotoGame", "GotoMap");
		ScreenButtons(game, control, "GotoMenu", "GotoMap");
		ScreenButtons(map, control, "GotoMenu", "GotoGame");

		Transform screen = game.transform;
		Activate(Make("Camera", screen, typeof(CameraController)));
		Activate(Make("Input", screen, typeof(GameInputControl)));
		Activate(Make("Report", screen, typeof(VillagerSelectionAndReportController)));

		GameObject island = Make("Island", screen, typeof(Island));
		Hut(IslandObject<RepairableHut>(island.transform, "grasshut", new Vector3(200f, 100f, 0f)), "grasshut0");
		Hut(IslandObject<CraftHut>(island.transform, "crafthut", new Vector3(-200f, 100f, 0f)), "crafthut0");
		IslandObject<ClothingHut>(island.transform, "clothinghut", new Vector3(-200f, 300f, 0f));
		IslandObject<School>(island.transform, "school", new Vector3(200f, 300f, 0f));
		GroundCrack crack = IslandObject<GroundCrack>(island.transform, "crack_1", new Vector3(0f, 400f, 0f));
		Set(crack, "effect", Make("Effect", crack.transform));

		GameObject boat = Make("DropoffBoat", island.transform, typeof(DropoffBoat));
		Set(boat.GetComponent<DropoffBoat>(), "m_source", new Vector3(0f, -300f, 0f));
		Set(boat.GetComponent<DropoffBoat>(), "m_destination", new Vector3(0f, -100f, 0f));
		Activate(boat);

		GameObject villagers = Make("VillagerManager", island.transform, typeof(VillagerManager));
		Set(villagers.GetComponent<VillagerManager>(), "m_dropoffBoat", boat.GetComponent<DropoffBoat>());
		Activate(villagers);
		Activate(island);
	}

	/// <summary>
	/// A button for each handler of GameControlAccess, named after it.
	/// </summary>
	static void ScreenButtons(GameScreen screen, GameControlAccess control, params string[] handlers)
	{
		foreach (string handler in handlers)
		{
			GameObject button = Make(handler, screen.transform, typeof(Button));
			button.GetComponent<Button>().onClick.AddPersistentListener(control, handler);
			Activate(button);
		}
	}

	static T IslandObject<T>(Transform island, string id, Vector3 position) where T : InteractiveObject
	{
		GameObject go = Make(id, island, typeof(T));
		go.transform.position = position;
		T target = go.GetComponent<T>();
		Set(target, "m_identifier", id);
		target.standPoints.Add(new Vector2(0f, -40f));
		Activate(go);
		return target;
	}

	/// <summary>
	/// A hut's sprite names its stages: the name less its last character, then 0 to 2.
	/// </summary>
	static void Hut(InteractiveObject hut, string sprite)
	{
		hut.mySprite.sprite = new Sprite();
		hut.mySprite.sprite.name = sprite;
	}
}
