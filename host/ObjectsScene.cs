// The island objects of the game screen's island as the scene holds them: the breeding hut, the
// research table, the chief's cloak, the apple-tree root, a shell to pick up, the mushroom with its
// controller and spawn box, the braids crate, a baby snake, the shore with the map's waves over
// deep water, the volcano and the totems. A baby is the prefab a villager carries it by.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void BuildObjects(GameScreen game)
	{
		Transform island = game.transform.Find("Island");
		Hut(IslandObject<BreedingHut>(island, "breedinghut", new Vector3(0f, 150f, 0f)), "breedinghut0");
		IslandObject<ResearchTable>(island, "researchtable", new Vector3(400f, 100f, 0f));
		IslandObject<ChiefCloak>(island, "chiefcloak", new Vector3(-400f, 100f, 0f));
		IslandObject<AppleTreeRoot>(island, "appletreeroot", new Vector3(400f, 300f, 0f));
		Set(IslandObject<BabySnake>(island, "babysnake", new Vector3(-400f, 500f, 0f)), "source", new Vector2(-400f, 500f));

		PickupObject shell = Carryable<PickupObject>(island, "shell", new Vector3(-400f, 300f, 0f));
		Set(shell, "moveable", true);
		Set(shell, "giveId", "shell");

		GameObject spawnBox = Make("MushroomSpawn", island, typeof(BoxCollider));
		spawnBox.transform.position = new Vector3(0f, 600f, 0f);
		spawnBox.GetComponent<BoxCollider>().size = new Vector3(128f, 64f, 0f);
		MushroomObject mushroom = Carryable<MushroomObject>(island, "mushroom", new Vector3(0f, 600f, 0f));
		Set(mushroom, "giveId", "mushrooms");
		GameObject mushrooms = Make("MushroomController", island, typeof(MushroomController));
		mushrooms.GetComponent<MushroomController>().mushroom = mushroom;
		mushrooms.GetComponent<MushroomController>().spawnPoints.Add(spawnBox.GetComponent<BoxCollider>());
		Activate(mushrooms);

		BraidsCrate crate = Carryable<BraidsCrate>(island, "braidscrate", new Vector3(-600f, 700f, 0f));
		Set(crate, "hiddenPos", new Vector3(-600f, 700f, 0f));
		Set(crate, "shownPos", new Vector3(-600f, 300f, 0f));
		crate.mySprite.enabled = false;

		BuildShore(island);
		Activate(Make("Volcano", island, typeof(VolcanoController)));
		BuildTotems(island);
		Resources.Register("Carrying/VillagerBaby", Prefab("VillagerBaby", typeof(VillagerBaby)));
	}

	/// <summary>
	/// An island object shown by its own sprite and collider.
	/// </summary>
	static T Carryable<T>(Transform island, string id, Vector3 position) where T : InteractiveObject
	{
		T target = IslandObject<T>(island, id, position);
		target.mySprite = target.gameObject.AddComponent<SpriteRenderer>();
		target.gameObject.AddComponent<BoxCollider>();
		return target;
	}

	/// <summary>
	/// The east shore: its collider over tiles of deep water (as deep as it is high, since depth follows
	/// height), and the map's waves it plays.
	/// </summary>
	static void BuildShore(Transform island)
	{
		GameObject shore = Make("ocean", island, typeof(BoxCollider), typeof(WaterShore));
		shore.transform.position = new Vector3(800f, 0f, 0f);
		shore.GetComponent<BoxCollider>().size = new Vector3(256f, 256f, 256f);
		Set(shore.GetComponent<WaterShore>(), "m_identifier", "ocean");
		for (float x = 672f; x < 928f; x += MapController.TileSize.x)
		{
			for (float y = -128f; y < 128f; y += MapController.TileSize.y)
			{
				MapController.GetTileAt(new Vector3(x, y, 0f)).deep_water = true;
			}
		}
		Activate(shore);
		GameObject effects = Make("MapEffects", null);
		Activate(Make("WaterWaves", effects.transform, typeof(ParticleSystem)));
		Activate(effects);
	}

	/// <summary>
	/// One row of three totems on a holder, with the mask shown while the row rises.
	/// </summary>
	static void BuildTotems(Transform island)
	{
		GameObject go = Make("Totems", island, typeof(TotemManager));
		TotemManager.TotemList row = new TotemManager.TotemList();
		row.holder = Make("Holder", go.transform).transform;
		row.mask = Make("Mask", go.transform);
		row.totems = new List<SpriteRenderer>();
		for (int i = 0; i < 3; i++)
		{
			row.totems.Add(Make("Totem" + i, row.holder, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
		}
		Activate(row.holder.gameObject);
		Set(go.GetComponent<TotemManager>(), "allTotems", new List<TotemManager.TotemList> { row });
		Activate(go);
	}
}
