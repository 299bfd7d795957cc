/*
 * Serves a floating cheat window whose buttons act on the running game: showing alerts and item
 * pickers, killing or maxing out villagers, triggering the ground crack, scaling the cheat UI and
 * saving before going to the profile. A static instance set on awake lets other code open alerts
 * and pickers through SShowAlert and SShowItemPicker, which do nothing while no window exists.
 * Some actions first check that the island or villager manager exists. GotoPlayfabProfile and
 * HandleSaved share an alert field and loop through save events until no save is pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Perception;
using Tutorial;

public class CheatsMain : FloatingWindow
{
		[SerializeField] private GameObject prefabAlertPop;
		[SerializeField] private GameObject prefabItemPicker;
		[SerializeField] private Transform rootRegion;
		[SerializeField] private UnityEngine.UI.Toggle scaleToggle;
		
		/// <summary>
		/// Set in OnAwake and cleared in OnDestroy; the static wrappers return null or do nothing
		/// while it is null.
		/// </summary>
		private static CheatsMain s_instance = null;
		
		private RectTransform cheatRoot;
		private bool lockInput = false;

		protected override void OnAwake ()
		{
				s_instance = this;
		}

		private void OnDestroy ()
		{
				s_instance = null;
		}

		protected override void HandleOpening ()
		{
				// The cheat root is looked up at each opening, and the toggle is set under the
				// lock so HandleScale doesn't reapply a scale.
				cheatRoot = GameObject.Find ("CanvasRoot/CheatUI").GetComponent<RectTransform> ();
				
				lockInput = true;
				scaleToggle.isOn = cheatRoot.localScale == Vector3.one;
				lockInput = false;
		}
		
		//Static version to call the non static ShowAlert
		public static AlertWindow SShowAlert (string title, string message, bool blocker, Vector2 size, string[] buttons = null, Color[] buttonsColor = null, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
		{
				if (s_instance == null)
						return null;
				
				return s_instance.ShowAlert (title, message, blocker, size, buttons, buttonsColor, onClose, type);
		}
		
		public AlertWindow ShowAlert (string title, string message, bool blocker, Vector2 size, string[] buttons = null, Color[] buttonsColor = null, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
		{
				// Each call makes a new alert under rootRegion; SetParent with false keeps the
				// prefab's local layout rather than its world position.
				GameObject instance = Instantiate (prefabAlertPop);
				
				instance.transform.SetParent (rootRegion, false);
				instance.transform.name = "Alert_" + title;
				instance.gameObject.SetActive (true);
				
				AlertWindow aw = instance.GetComponent<AlertWindow> ();
				aw.Show (title, message, size, blocker, buttons, buttonsColor, onClose, type);
				
				return aw;
		}
		
		public static void SShowItemPicker (string title, Dictionary<string, string> entries, Action<string> onClose)
		{
				if (s_instance == null)
						return;
				
				s_instance.ShowItemPicker (title, entries, onClose);
		}
		
		public void ShowItemPicker (string title, Dictionary<string, string> entries, Action<string> onClose)
		{
				GameObject instance = Instantiate (prefabItemPicker);
				instance.transform.SetParent (rootRegion, false);
				instance.transform.name = "ItemPicker_" + title;
				instance.gameObject.SetActive (true);
				
				ItemPicker ip = instance.GetComponent<ItemPicker> ();
				ip.Show (title, entries, onClose);
		}
		
		public void SkipTutorial ()
		{
				TutorialController.SkipTutorial ();
		}

		public void TriggerCrack ()
		{
				if (Island.instance == null)
						return;
				
				// Both check times are set to the current village time, then the crack with that
				// id plays its effect and the camera moves to it.
				CrackObjectSave crack = GameSave.InteractiveObjects.GetObject ("crack_1") as CrackObjectSave;
				
				crack.lastChecked = GameSystem.GetVillageDateTime ();
				crack.lastShown = GameSystem.GetVillageDateTime ();
				
				GroundCrack gc = Island.instance.GetTarget (crack.id) as GroundCrack;
				
				gc.PerformEffect (true);
				CameraController.instance.SetTarget (gc.transform.position);
		}
		
		public void TriggerCollectEverything ()
		{
				if (Island.instance == null)
						return;
		}
		
		public void KillEveryone ()
		{
				if (VillagerManager.instance == null)
						return;
				
				Villager villager = null;
			
				// Each living villager gets zero health and an immediate SubUpdate; the alive
				// check then runs once for the whole village.
				for (int i = 0; i < VillagerManager.instance.villagers.Count; i++) {
						villager = VillagerManager.instance.villagers [i];
						
						if (villager.IsAlive () && !villager.IsDead ()) {
								villager.Health = 0;
								villager.SubUpdate ();
						}
				}
				
				VillagerManager.instance.VillagersAliveCheck ();
		}

		public void ResetGame ()
		{
				OptionsMenu.DoResetProfile ();
		}
		
		private void HandleDelete (string function, object args)
		{
				// Only a DeleteVillage response is handled: the handler unsubscribes itself,
				// offers a new village whose confirm resets the game, and unlocks input.
				if (function == "DeleteVillage") {
						AlertPop.Hide ("deleting");
						EventManager.Cloud.CloudScriptResponse -= HandleDelete;
						
						AlertPop.ShowAlert ("newVillage", "AP_NewVillage_Title", "AP_NewVillage_Msg", (string s, int i) => {
								GameControlAccess.ResetGame ();
						}, false, 600);
						
						GameSystem.InputUnlock ();
				}
		}
		
		public void MapReload ()
		{
				MapController.Unload ();
				MapController.SetupSearch ();
		}
		
		public void ToggleHud ()
		{
				if (HudDisplay.IsHidden ()) {
						HudDisplay.Show ();
				} else {
						HudDisplay.Hide ();
				}
		}
		
		public void EveryoneMaster ()
		{
				// All six skills go to 100 for every stored villager; each record is written back,
				// and one forced save follows the loop.
				List<VillagerSave> villagers = GameSave.Villagers.GetObjects ();
				for (int i = 0; i < villagers.Count; i++) {
						villagers [i].skills.breeding = 100;
						villagers [i].skills.construction = 100;
						villagers [i].skills.crafting = 100;
						villagers [i].skills.farming = 100;
						villagers [i].skills.healing = 100;
						villagers [i].skills.research = 100;
						GameSave.Villagers.SetObject (villagers [i]);
				}
				
				SaveController.ForceSave (false);
		}
		
		public void HandleScale (bool isOn)
		{
				if (lockInput)
						return;
				
				lockInput = true;
				
				// On, the cheat UI fills the screen at normal scale; off, it is enlarged 1.66
				// times and anchored to the region from 0 to 0.6 across and 0.4 to 1 up.
				if (isOn) {
						cheatRoot.localScale = Vector3.one;
						cheatRoot.anchorMax = Vector2.one;
						cheatRoot.anchorMin = Vector2.zero;
				} else {
						cheatRoot.localScale = new Vector3 (1.66f, 1.66f, 1f);
						cheatRoot.anchorMax = new Vector2 (0.6f, 1f);
						cheatRoot.anchorMin = new Vector2 (0f, 0.4f);
				}
				
				lockInput = false;
		}

		
		public void GotoPlayfabProfile ()
		{
				// Nothing happens when no save is pending; otherwise a blocking alert shows and a
				// forced save starts.
				if (SaveController.ShouldSave ()) {
						m_alert = SShowAlert ("Saving...", "Please wait while the game is being saved...", true, new Vector2 (240, 128));
			
						// A save of the currencies alone raises only CurrenciesSaved, so either ends the
						// wait.
						EventManager.Save.GameSaved += HandleSaved;
						EventManager.Save.CurrenciesSaved += HandleSaved;
						SaveController.ForceSave (true);
				}
		}
		
		void HandleSaved ()
		{
				// Both events are dropped at once, so whichever fires first ends the wait and the
				// other doesn't run this handler again.
				EventManager.Save.GameSaved -= HandleSaved;
				EventManager.Save.CurrenciesSaved -= HandleSaved;
				// The save is done, so its "Saving..." alert closes.
				m_alert.ButtonTap (0);
				// The retry runs the pending-save check again and returns once nothing needs
				// saving.
				GotoPlayfabProfile ();
		}
		
		/// <summary>
		/// Alert shown while saving, closed by HandleSaved.
		/// </summary>
		AlertWindow m_alert;
}
