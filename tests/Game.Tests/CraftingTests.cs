/*
 * Drives the crafting menu with taps and waits on UI paths, then checks items, currencies,
 * research and saved crafts in GameSave. Most tests open through OpenWith, which seeds items and a
 * fixed craft hut, and place items with Put. Tables are named by index under tablesHolder and
 * items by name under Row0.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CraftingTests : GameTest
{
	/// <summary>
	/// Menu ends in a slash, so child paths are appended to it directly.
	/// </summary>
	const string Menu = "CanvasRoot/CraftingMenu/";
	const string Failed = Menu + "FailedPrompt/windowHolder/";

	/// <summary>
	/// Starts the game with these items, one each, and the craft hut fixed, then opens crafting
	/// from the game screen and dismisses its tutorial's two messages.
	/// </summary>
	static void OpenWith(params string[] items)
	{
		StartGame();
		foreach (string item in items)
		{
			GameSave.GainItem(item, "resource", 1);
		}
		GameSave.InteractiveObjects.SetObject(new CraftHutSave { id = "crafthut", progress = 3 });
		Play("tap GotoGame");
		Play("tap GameSystem/GameScreen/Crafting");
		for (int i = 0; i < 2; i++)
		{
			Play("wait 1");
			Play("tap CanvasRoot/TutorialController/m_messageHolder");
		}
	}

	static void Put(params string[] items)
	{
		foreach (string item in items)
		{
			// Items are tapped in the order given.
			Play("tap " + Menu + "Row0/" + item);
		}
	}

	[Fact]
	public void TwoItemsOnATableCraftTheirCombinationWhichShowsAsNew()
	{
		OpenWith("clay_resource", "water_resource");
		Put("clay_resource", "water_resource");
		// Placing items doesn't spend them: clay stays at 1 until Start.
		Assert.Equal("Resource_water_resource", Text(Menu + "tablesHolder/Table0/item2Text"));
		Assert.Equal(1, GameSave.GetItemCount("clay_resource"));

		Play("tap " + Menu + "tablesHolder/Table0/Start");
		Assert.Equal(0, GameSave.GetItemCount("clay_resource"));
		// The state text reads 3 (seconds), and after a 3-second wait the softpot is made and
		// shown as new.
		Assert.Equal("3", Text(Menu + "tablesHolder/Table0/stateText"));
		Play("wait 3");
		Assert.Equal(1, GameSave.GetItemCount("softpot_resource"));
		Assert.Equal("Crafting_New", Text(Menu + "NewElement/newText"));
		Assert.Equal("Crafting_Ready", Text(Menu + "tablesHolder/Table0/stateText"));
	}

	[Fact]
	public void AnItemPickedForTheSelectedVillagerIsCarriedToTheObjectThatTakesIt()
	{
		StartGame();
		GameSave.GainItem("water_resource", "resource", 1);
		Play("tap GotoGame");
		Play("wait 25");
		RepairableHut hut = (RepairableHut)Island.instance.GetTarget("grasshut");
		// The hut's save is replaced and reloaded so that it is on fire before the villager is
		// sent.
		GameSave.InteractiveObjects.SetObject(new BreedingHutSave { id = "grasshut", progress = 3, onFire = true });
		hut.LoadInteractiveObjectSave("grasshut");

		Play("tap Villager0");
		Play("tap GameSystem/GameScreen/Report/Crafting");
		// With no craft hut in this save, crafting from the villager's report shows no tables.
		Assert.Null(GameObject.Find(Menu + "tablesHolder"));
		Play("tap " + Menu + "Row0/water_resource");
		Villager villager = (Villager)Island.instance.GetTarget("Villager0");
		// Picking an item takes it out of the save and gives it to the villager, and the menu
		// closes.
		Assert.True(villager.HasCarryingObject("water_resource"));
		Assert.Equal(0, GameSave.GetItemCount("water_resource"));
		Assert.False(MenuController.IsShowing());

		Play("wait 10");
		// Within 10 seconds the villager's water has put out the fire.
		Assert.False(hut.IsOnFire());
	}

	[Fact]
	public void AMixThatDoesNotExistFailsAndIsToldQuicklyTheNextTime()
	{
		OpenWith("clay_resource", "coal_resource");
		Put("clay_resource", "coal_resource");
		Play("tap " + Menu + "tablesHolder/Table0/Start");
		// Clay and coal have no recipe: the first try shows the First message and keeps the items.
		Assert.Equal("Crafting_MixFail_First", Text(Failed + "info"));
		Play("tap " + Failed + "Button1");
		Assert.Null(Text(Failed + "info"));
		Assert.Equal(1, GameSave.GetItemCount("clay_resource"));

		// The same pair in the other order gets the Already message, so the order of the items
		// doesn't matter.
		Put("coal_resource", "clay_resource");
		Play("tap " + Menu + "tablesHolder/Table0/Start");
		Assert.Equal("Crafting_MixFail_Already", Text(Failed + "info"));

		// The mix tried again as the prompt closes opens it again, and it stays.
		Assert.Null(Program.Input("tap " + Failed + "Button1"));
		Frames(1);
		// The items and Start are sent with no frames between them.
		foreach (string tap in new[] { "Row0/coal_resource", "Row0/clay_resource", "tablesHolder/Table0/Start" })
		{
			Assert.Null(Program.Input("tap " + Menu + tap));
		}
		Play("wait 1");
		Assert.Equal("Crafting_MixFail_Already", Text(Failed + "info"));
	}

	[Fact]
	public void ATableUnlocksThroughItsPromptForItsCost()
	{
		OpenWith();
		GameSave.SetCurrency("LS", 60);
		Assert.Equal("Crafting_Locked", Text(Menu + "tablesHolder/Table1/stateText"));
		Play("tap " + Menu + "tablesHolder/Table1/Upgrade");
		Assert.Equal("Crafting_upgrade_2", Text(Menu + "UpgradePrompt/info"));
		Play("tap " + Menu + "UpgradePrompt/Buy");
		// The unlock costs 50: 60 − 50 = 10.
		Assert.Equal(10, GameSave.GetCurrency("LS"));
		Assert.Equal("Crafting_Ready", Text(Menu + "tablesHolder/Table1/stateText"));
		Play("tap " + Menu + "tablesHolder/Table1/Upgrade");
		// An unlocked table's upgrade button opens no prompt.
		Assert.Null(Text(Menu + "UpgradePrompt/info"));

		Play("tap " + Menu + "tablesHolder/Table2/Upgrade");
		Play("tap " + Menu + "UpgradePrompt/Buy");
		// With only 10 LS, buying table 2 does nothing: it stays locked and the LS is untouched.
		Assert.Equal("Crafting_Locked", Text(Menu + "tablesHolder/Table2/stateText"));
		Assert.Equal(10, GameSave.GetCurrency("LS"));
	}

	[Fact]
	public void TooLittleCraftingResearchOpensTheTechMenuWhereALevelIsRaisedForItsTechPoints()
	{
		OpenWith("coal_resource", "water_resource");
		GameSave.SetCurrency("TP", 25);
		Put("coal_resource", "water_resource");
		Play("tap " + Menu + "tablesHolder/Table0/Start");
		// Coal and water need crafting research this save lacks; the secondary button leads to the
		// tech menu, which shows once crafting is closed.
		Assert.Equal("Crafting_TechFail_Msg", Text(Failed + "info"));
		Play("tap " + Failed + "secondaryButton");
		Play("tap " + Menu + "Close");
		Assert.Equal("0", Text("CanvasRoot/TechMenu/crafting/Level"));
		Assert.Equal("10", Text("CanvasRoot/TechMenu/crafting/Cost"));

		Play("tap CanvasRoot/TechMenu/crafting/Raise");
		// The first crafting level costs 10, leaving 15 TP; the next level's cost shows 20.
		Assert.Equal(1, GameSave.GetResearchState(SkillType.crafting));
		Assert.Equal("20", Text("CanvasRoot/TechMenu/crafting/Cost"));
		Play("tap CanvasRoot/TechMenu/research/Raise");
		ResearchTable table = (ResearchTable)Island.instance.GetTarget("researchtable");
		// The research raise costs 10 (15 − 10 = 5), and the research table's sprite moves to
		// level2.
		Assert.Equal("ResearchArea-ResearchTable_level2", table.mySprite.sprite.name);
		Assert.Equal(5, GameSave.GetCurrency("TP"));

		Play("tap CanvasRoot/TechMenu/research/Raise");
		// A second research raise can't be paid with 5 TP, so the level stays 1 and the TP is
		// untouched.
		Assert.Equal("1", Text("CanvasRoot/TechMenu/research/Level"));
		Assert.Equal(5, GameSave.GetCurrency("TP"));
	}

	[Fact]
	public void ACraftUnderWayOutlastsARestartAndFinishesOnItsTime()
	{
		OpenWith("clay_resource", "water_resource");
		Put("clay_resource", "water_resource");
		Play("tap " + Menu + "tablesHolder/Table0/Start");
		System.DateTime started = GameSave.CraftingInProgress.GetObject(0).started;
		RestartGame();
		// The start time and items of a craft under way are saved and come back unchanged after
		// the restart.
		Assert.Equal(started, GameSave.CraftingInProgress.GetObject(0).started);
		Assert.Equal(new[] { "clay_resource", "water_resource" }, GameSave.CraftingInProgress.GetObject(0).items);

		// The starter pack offer shows on this second start and has to be closed first.
		Play("tap CanvasRoot/StarterPackOfferMenu/Close");
		Play("tap GotoGame");
		Play("tap GameSystem/GameScreen/Crafting");
		Play("wait 3");
		Assert.Equal(1, GameSave.GetItemCount("softpot_resource"));
		// Once the craft is done, its save entry under key 0 is removed.
		Assert.False(GameSave.CraftingInProgress.HasObjectKey(0));
	}

	[Fact]
	public void ItemsOnATableAreSpokenForButUsedOnlyWhenACraftStartsThatItsChapterAllows()
	{
		OpenWith("coal_resource", "bamboo_resource");
		Put("coal_resource", "coal_resource");
		// There is only one coal, so the second tap reserves nothing: the count shows 0 and the
		// second slot stays empty.
		Assert.Equal("0", Text(Menu + "Row0/coal_resource/countText"));
		Assert.Equal(string.Empty, Text(Menu + "tablesHolder/Table0/item2Text"));

		Put("bamboo_resource");
		Play("tap " + Menu + "tablesHolder/Table0/Start");
		// Coal and bamboo fail for the chapter, and the coal on the table is not spent.
		Assert.Equal("Crafting_ChapterFail_Msg", Text(Failed + "info"));
		Assert.Equal(1, GameSave.GetItemCount("coal_resource"));
		Play("tap " + Failed + "Button1");

		// The chapter is raised on the save directly, after which the same pair starts and the
		// coal is spent.
		GameSave.IslandGenericSave.chapter = 2;
		Put("coal_resource", "bamboo_resource");
		Play("tap " + Menu + "tablesHolder/Table0/Start");
		Assert.Equal(0, GameSave.GetItemCount("coal_resource"));
		Assert.True(GameSave.CraftingInProgress.HasObjectKey(0));
	}
}
