/*
 * Edits villager save records through a form of UI fields. Refresh copies the current VillagerSave
 * into the fields, and Apply writes the fields back, stores the record in GameSave.Villagers and
 * forces a save. The creation-mode toggle switches between editing a stored villager and building
 * a new record, while HandleNext and HandlePrevious step through the stored list with wrap-around.
 * The shared lockInput flag makes the change handlers ignore text the code writes itself, and four
 * update flags let Apply convert back only the date fields the user actually edited.
 */
using UnityEngine;
using Perception;
using UnityEngine.UI;
using System;

public class CharacterEditor : FloatingWindow
{
		[SerializeField] private Toggle creationMode;
		[SerializeField] private Text applyText;
		[SerializeField] private Text id;
		[SerializeField] private InputField firstName;
		[SerializeField] private InputField lastName;
		[SerializeField] private Toggle male;
		[SerializeField] private Toggle female;
		[SerializeField] private InputField healthPoints;
		[SerializeField] private Toggle isSick;
		[SerializeField] private InputField predisposed;
		[SerializeField] private MultiSelectDropdown likes;
		[SerializeField] private MultiSelectDropdown dislikes;
		
		[SerializeField] private InputField age;
		[SerializeField] private InputField died;
		[SerializeField] private InputField lastSaved;
		[SerializeField] private InputField impregnated;
		[SerializeField] private InputField childCount;
		
		[SerializeField] private Dropdown fathersSkill;
		[SerializeField] private InputField fathersSkillValue;
		[SerializeField] private InputField fathersLastName;

		[SerializeField] private Toggle isPregnant;

		[SerializeField] private InputField construction;
		[SerializeField] private InputField parenting;
		[SerializeField] private InputField healing;
		[SerializeField] private InputField farming;
		[SerializeField] private InputField research;
		[SerializeField] private InputField crafting;
		
		[SerializeField] private Toggle preferConstruction;
		[SerializeField] private Toggle preferParenting;
		[SerializeField] private Toggle preferHealing;
		[SerializeField] private Toggle preferFarming;
		[SerializeField] private Toggle preferResearch;
		[SerializeField] private Toggle preferCrafting;
		[SerializeField] private Toggle preferNone;
		
		[SerializeField] private InputField necklace;

		/// <summary>
		/// Record shown in the form; null until a mode or navigation handler sets one, and Apply
		/// needs it to be non-null since it writes straight into it.
		/// </summary>
		private VillagerSave currentSave = null;
		/// <summary>
		/// Set while code writes to the fields, so the Handle* change handlers return early and
		/// don't mark those writes as edits.
		/// </summary>
		private bool lockInput = false;
		
		/// <summary>
		/// Each flag marks a date field as typed into since the last Apply; Apply converts only
		/// flagged fields back to dates and then clears the flag, so an untouched field keeps its
		/// stored DateTime instead of being rebuilt from its years text.
		/// </summary>
		private bool updateAge = false;
		private bool updateDied = false;
		private bool updateLastAge = false;
		private bool updateImpregnated = false;

		protected override void HandleOpening ()
		{
				// Each opening starts the form in creation mode.
				creationMode.isOn = true;
		}
		
		public void Refresh ()
		{
				// Held for the whole refresh, so any change handlers that fire on the writes below
				// return without flagging edits.
				lockInput = true;
				
				// With no record the fields show defaults for a new villager: health 100, age 2,
				// every skill 0 and no preferred skill.
				if (currentSave == null) {
						id.text = "n/a";
						firstName.text = string.Empty;
						lastName.text = string.Empty;
						male.isOn = true;
						healthPoints.text = "100";
						isSick.isOn = false;
						predisposed.text = string.Empty;
						
						likes.ClearSelection ();
						dislikes.ClearSelection ();
					
						age.text = "2";
						died.text = string.Empty;
						lastSaved.text = string.Empty;
						impregnated.text = "0";
						childCount.text = "0";
						fathersSkill.value = 0;
						fathersLastName.text = string.Empty;
						fathersSkillValue.text = string.Empty;
						isPregnant.isOn = false;
						construction.text = "0";
						parenting.text = "0";
						healing.text = "0";
						farming.text = "0";
						research.text = "0";
						crafting.text = "0";
						
						preferNone.isOn = true;
			} else {
						id.text = currentSave.id.ToString ();
						firstName.text = currentSave.firstName;
						lastName.text = currentSave.lastName;
						male.isOn = currentSave.gender == VillagerGender.male;
						female.isOn = currentSave.gender == VillagerGender.female;
						healthPoints.text = currentSave.health.ToString ();
						isSick.isOn = currentSave.disease;
						predisposed.text = currentSave.predisposed;
						
						// Selections are rebuilt from scratch: each stored enum value is cast to
						// an int index and toggled on.
						likes.ClearSelection ();
						for (int i = 0; i < currentSave.likes.Count; i++) {
								likes.ToggleValue ((int)currentSave.likes [i]);
						}
						
						dislikes.ClearSelection ();
						for (int i = 0; i < currentSave.dislikes.Count; i++) {
								dislikes.ToggleValue ((int)currentSave.dislikes [i]);
						}
					
						age.text = currentSave.preciseAge.ToString ();
						// A deathDay of DateTime tick 0 means no death and shows as an empty
						// field; other dates show as years since the village date, and the
						// impregnated date below follows the same rule.
						died.text = currentSave.deathDay == new DateTime (0) ? string.Empty : GameSystem.GetYearsSinceVillageDateTime (currentSave.deathDay).ToString ();
						lastSaved.text = GameSystem.GetYearsSinceVillageDateTime (currentSave.lastProcessed).ToString ();
						impregnated.text = currentSave.impregnated == new DateTime (0) ? string.Empty : GameSystem.GetYearsSinceVillageDateTime (currentSave.impregnated).ToString ();
						childCount.text = currentSave.twins.ToString ();
						fathersSkill.value = (int)currentSave.fatherSkill;
						fathersLastName.text = currentSave.fatherLastName;
						fathersSkillValue.text = currentSave.fatherSkillValue.ToString ();
						isPregnant.isOn = currentSave.isPregnant;
						construction.text = currentSave.skills.construction.ToString ();
						parenting.text = currentSave.skills.breeding.ToString ();
						healing.text = currentSave.skills.healing.ToString ();
						farming.text = currentSave.skills.farming.ToString ();
						research.text = currentSave.skills.research.ToString ();
						crafting.text = currentSave.skills.crafting.ToString ();
						
						// Only the toggle for the stored preference is turned on; the switch turns
						// no toggle off.
						switch (currentSave.skills.preferedSkill) {
						case SkillType.breeding:
								preferParenting.isOn = true;
								break;
						case SkillType.construction:
								preferConstruction.isOn = true;
								break;
						case SkillType.crafting:
								preferCrafting.isOn = true;
								break;
						case SkillType.farming:
								preferFarming.isOn = true;
								break;
						case SkillType.healing:
								preferHealing.isOn = true;
								break;
						case SkillType.research:
								preferResearch.isOn = true;
								break;
						case SkillType.none:
								preferNone.isOn = true;
								break;
						}
				}
				
				// The necklace field is filled in both branches, empty when there is no record.
				necklace.text = currentSave == null ? string.Empty : currentSave.necklace;

				lockInput = false;
		}

		public void Apply ()
		{
				// First and last names are joined with a space and trimmed, so "First" with an
				// empty last name becomes "First" rather than "First ".
				currentSave.name = (firstName.text + " " + lastName.text).TrimEnd (' ').TrimStart (' ');
				currentSave.gender = male.isOn ? VillagerGender.male : VillagerGender.female;
				// int.TryParse writes 0 into the target when the text doesn't parse, so an empty
				// or non-numeric entry here and in the later int fields stores 0.
				int.TryParse (healthPoints.text, out currentSave.health);
				currentSave.disease = isSick.isOn;
				currentSave.predisposed = predisposed.text;
				
				// Fresh lists replace the old ones, filled from the dropdowns' selected indices
				// cast back to VillagerLikes.
				currentSave.likes = new System.Collections.Generic.List<VillagerLikes> ();
				for (int i = 0; i < likes.values.Count; i++) {
						currentSave.likes.Add ((VillagerLikes)likes.values [i]);
				}
				
				currentSave.dislikes = new System.Collections.Generic.List<VillagerLikes> ();
				for (int i = 0; i < dislikes.values.Count; i++) {
						currentSave.dislikes.Add ((VillagerLikes)dislikes.values [i]);
				}
				
				float years = 0;
				
				// Age is stored as a birthday: the typed years go through
				// GetVillageDateTimeFromYears, and unparsable text gives 0 years.
				if (updateAge) {
						float.TryParse (age.text, out years);
						
						currentSave.birthDay = GameSystem.GetVillageDateTimeFromYears (years);
						
						updateAge = false;
				}
				
				if (updateDied) {
						years = 0;
						float.TryParse (died.text, out years);
						
						// An empty field clears the death date to the tick-0 value that Refresh
						// shows as empty.
						if (died.text == string.Empty) {
								currentSave.deathDay = new DateTime (0);
						} else {
								currentSave.deathDay = GameSystem.GetVillageDateTimeFromYears (years);
						}
						
						updateDied = false;
				}
				
				if (updateLastAge) {
						years = 0;
						float.TryParse (lastSaved.text, out years);
						
						currentSave.lastProcessed = GameSystem.GetVillageDateTimeFromYears (years);
						
						updateLastAge = false;
				}
				
				if (updateImpregnated) {
						years = 0;
						float.TryParse (impregnated.text, out years);
						
						// As with the death date, an empty field clears it to the tick-0 "not set"
						// value.
						if (impregnated.text == string.Empty) {
								currentSave.impregnated = new DateTime (0);
						} else {
								currentSave.impregnated = GameSystem.GetVillageDateTimeFromYears (years);
						}
						
						updateImpregnated = false;
				}
				
				int.TryParse (childCount.text, out currentSave.twins);
				currentSave.fatherSkill = (SkillType)fathersSkill.value;
				currentSave.fatherLastName = fathersLastName.text;
				int.TryParse (fathersSkillValue.text, out currentSave.fatherSkillValue);
				currentSave.isPregnant = isPregnant.isOn;
				int.TryParse (construction.text, out currentSave.skills.construction);
				int.TryParse (parenting.text, out currentSave.skills.breeding);
				int.TryParse (healing.text, out currentSave.skills.healing);
				int.TryParse (farming.text, out currentSave.skills.farming);
				int.TryParse (research.text, out currentSave.skills.research);
				int.TryParse (crafting.text, out currentSave.skills.crafting);
				
				// The first checked toggle in this order wins; with none checked the preference
				// falls to none.
				if (preferConstruction.isOn) {
						currentSave.skills.preferedSkill = SkillType.construction;
				} else if (preferParenting.isOn) {
						currentSave.skills.preferedSkill = SkillType.breeding;
				} else if (preferHealing.isOn) {
						currentSave.skills.preferedSkill = SkillType.healing;
				} else if (preferFarming.isOn) {
						currentSave.skills.preferedSkill = SkillType.farming;
				} else if (preferResearch.isOn) {
						currentSave.skills.preferedSkill = SkillType.research;
				} else if (preferCrafting.isOn) {
						currentSave.skills.preferedSkill = SkillType.crafting;
				} else {
						currentSave.skills.preferedSkill = SkillType.none;
				}
				
				currentSave.necklace = necklace.text;

				// A new record gets a free id and unique id before it is stored.
				if (creationMode.isOn) {
						currentSave.id = GameSave.GetFreeVillagerID ();
						currentSave.uniqueId = GameSave.GetFreeVillagerUniqueID ();
				}
				
				// When editing, currentSave is the object taken from GameSave.Villagers, so it is
				// stored back under the same record.
				GameSave.Villagers.SetObject (currentSave);
				
				if (creationMode.isOn) {
						// Live villagers are rebuilt only inside the game scene, once the new one is
						// stored.
						if (GameSystem.ActiveGameControl.GameScene == GameScenes.GAME)
								VillagerManager.instance.SetupVillagers (false, false);
						
						// A further Create stores a copy, not the stored record again.
						currentSave = new VillagerSave (currentSave);
				}
				
				// Every Apply ends with a forced save.
				SaveController.ForceSave (false);
		}
		
		public void HandleUpdateAge (string text)
		{
				// Ignored while code fills the fields, so only user edits mark the age for
				// conversion in Apply.
				if (lockInput)
						return;
				
				updateAge = true;
		}
		
		public void HandleUpdateDied (string text)
		{
				if (lockInput)
						return;
				
				updateDied = true;
		}
		
		public void HandleUpdateLastAge (string text)
		{
				if (lockInput)
						return;
				
				updateLastAge = true;
		}
		
		public void HandleUpdateImpregnated (string text)
		{
				if (lockInput)
						return;
				
				updateImpregnated = true;
		}
		
		/// <summary>
		/// Turning creation on clones the shown record as a template, or starts a blank one;
		/// turning it off loads the first stored villager, and with none stored falls back to
		/// creation mode.
		/// </summary>
		public void HandleCreationMode (bool value)
		{
				if (lockInput)
						return;
				
				// The lock makes a nested call return if setting creationMode.isOn below raises
				// this handler again.
				lockInput = true;
				
				if (value) {
						applyText.text = "Create";
						
						if (currentSave != null) {
								currentSave = new VillagerSave (currentSave);
						} else {
								currentSave = new VillagerSave ();
						}
				} else {
						applyText.text = "Apply";
						
						if (GameSave.Villagers.Count > 0) {
								currentSave = GameSave.Villagers [0];
						} else {
								applyText.text = "Create";
								currentSave = new VillagerSave ();
								creationMode.isOn = true;
						}
				}
				
				// Released before Refresh, which takes the lock itself.
				lockInput = false;
				Refresh ();
		}
		
		public void HandleNext ()
		{
				if (GameSave.Villagers.Count == 0)
						return;
			
				// Steps forward with wrap-around: with 3 villagers, index 2 becomes 3 and wraps to
				// 0; with no current record the step starts from 0 and lands on 1.
				int index = 0;
				
				if (currentSave != null)
						index = GameSave.Villagers.ListIndexOf (currentSave);
					
				index++;
				if (index >= GameSave.Villagers.Count)
						index = 0;
				
				currentSave = GameSave.Villagers [index];
				
				//set display creation mode off
				lockInput = true;
				creationMode.isOn = false;
				applyText.text = "Apply";
				lockInput = false;
				
				Refresh ();
		}
		
		public void HandlePrevious ()
		{
				if (GameSave.Villagers.Count == 0)
						return;
				
				int index = 0;
				
				if (currentSave != null)
						index = GameSave.Villagers.ListIndexOf (currentSave);
				
				// Steps back with wrap-around: index 0 becomes -1 and goes to the last villager,
				// and any index outside the list after the step also goes to the last.
				index--;
				if (index < 0 || index >= GameSave.Villagers.Count)
						index = GameSave.Villagers.Count - 1;
				
				currentSave = GameSave.Villagers [index];
				
				//set display creation mode off
				lockInput = true;
				creationMode.isOn = false;
				applyText.text = "Apply";
				lockInput = false;
				
				Refresh ();
		}

		/// <summary>
		/// Only fills the skill fields with 100; nothing is stored until Apply.
		/// </summary>
		public void MakePerfect ()
		{
				construction.text = "100";
				parenting.text = "100";
				healing.text = "100";
				farming.text = "100";
				research.text = "100";
				crafting.text = "100";
		}
}
