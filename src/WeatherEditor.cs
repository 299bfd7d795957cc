/*
 * Shows and edits rain intensity and volcano amount with two sliders. Moving a slider only updates
 * its percent label. Apply stores rain in the island save, sends that save on, and sets the
 * volcano amount on MapEffectsController. Opening the window or calling Refresh reloads both
 * sliders from those sources.
 */
using Perception;
using UnityEngine;
using UnityEngine.UI;

public class WeatherEditor : FloatingWindow
{
	[SerializeField] Slider rain;
	[SerializeField] Slider volcano;
	[SerializeField] Text currentRain;
	[SerializeField] Text currentVolcano;

	bool lockInput = false;

	protected override void HandleOpening()
	{
		// lockInput makes HandleRain and HandleVolcano return at once while the slider values are
		// set here.
		lockInput = true;
		rain.value = GameSave.IslandRainIntensity;
		volcano.value = MapEffectsController.VolcanoAmount;
		currentRain.text = "Rain: " + rain.value + "%";
		currentVolcano.text = "Volcano: " + volcano.value + "%";
		lockInput = false;
	}

	public void HandleRain(float p)
	{
		if (lockInput) return;

		lockInput = true;
		currentRain.text = "Rain: " + rain.value + "%";
		lockInput = false;
	}

	public void HandleVolcano(float p)
	{
		if (lockInput) return;

		lockInput = true;
		currentVolcano.text = "Volcano: " + volcano.value + "%";
		lockInput = false;
	}

	public void Apply()
	{
		lockInput = true;
		GameSave.IslandRainIntensity = rain.value;
		GameSave.IslandGenericSave.SendToSave();
		MapEffectsController.VolcanoAmount = volcano.value;
		lockInput = false;
	}

	public void Refresh()
	{
		lockInput = true;
		rain.value = GameSave.IslandRainIntensity;
		volcano.value = MapEffectsController.VolcanoAmount;
		currentRain.text = "Rain: " + rain.value + "%";
		currentVolcano.text = "Volcano: " + volcano.value + "%";
		lockInput = false;
	}

	public void TriggerVolcano()
	{
		// Triggers the volcano explosion at once, with no regard to the slider values.
		VolcanoController.DoChapter2Explode();
	}
}
