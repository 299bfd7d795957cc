// The start: the ads' part of the Loading scene. GlobalCreator's "GasImplementation" prefab holds
// the ad system; the ad popup stands on a canvas of its own, kept across scene loads; the reward
// popup it shows and the sale menus that the remote-config popup triggers open stand on the canvas,
// each with a Close button; the promo button stands on the menu screen; the ad-block warning,
// which a web page calls by name, stands at the root.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildAds(Transform canvas, Transform menuScreen)
	{
		GameObject gas = (GameObject)Get(GameObject.Find("GlobalCreator").GetComponent<GlobalCreator>(), "m_gasPrefab");
		gas.AddComponent<VeltaliaAdSystem>();
		Activate(Make("AdPop", null, typeof(Canvas), typeof(AdPop)));

		Menu(typeof(RewardMenu), canvas, null);
		GameObject triggers = Make("SwrvePopupTriggers", null, typeof(SwrvePopupTriggers));
		SwrvePopupTriggers popups = triggers.GetComponent<SwrvePopupTriggers>();
		Set(popups, "_triggers", new List<SwrvePopupTrigger>
		{
			Trigger("ads_ready", popups, "OnStartGame"),
			Trigger("lemur_preview_done", popups, "OnLemurPreviewDone"),
			Trigger("heron_preview_done", popups, "OnHeronPreviewDone")
		});
		Activate(triggers);
		Menu(typeof(StarterPackOfferMenu), canvas, "StarterPackOffer");
		Menu(typeof(LemurSaleMenu), canvas, "LemurSale");
		Menu(typeof(HeronSaleMenu), canvas, "HeronSale");

		GameObject promo = Make("FishTycoonPromoButton", menuScreen, typeof(RectTransform), typeof(Button), typeof(FishTycoonPromoButton));
		promo.GetComponent<Button>().onClick.AddPersistentListener(promo.GetComponent<FishTycoonPromoButton>(), "SelectButton");
		Label(promo.transform, "FishTycoonPromo");
		Activate(promo);
		Activate(Make("WebGlAdBlockWarning", null, typeof(WebGlAdBlockWarning)));
	}

	/// <summary>
	/// A menu on the canvas with a Close button and, for a menu with no texts of its own, a title.
	/// </summary>
	static void Menu(System.Type menu, Transform canvas, string title)
	{
		GameObject go = Make(menu.Name, canvas, typeof(RectTransform), menu);
		DebugButton("Close", go.transform, go.GetComponent(menu), "Hide");
		if (title != null)
		{
			Label(go.transform, title);
		}
		Activate(go);
	}

	static void Label(Transform parent, string text)
	{
		GameObject label = Make("Label", parent, typeof(Text));
		label.GetComponent<Text>().text = text;
		label.SetActive(true);
	}

	static SwrvePopupTrigger Trigger(string eventName, Object target, string handler)
	{
		SwrvePopupTrigger trigger = new SwrvePopupTrigger();
		UnityEvent handlers = new UnityEvent();
		handlers.AddPersistentListener(target, handler);
		Set(trigger, "_triggerName", eventName);
		Set(trigger, "_handler", handlers);
		return trigger;
	}
}
