/*
 * Lets a slider set the game speed on a squared scale. SpeedValue reports the chosen value even
 * when it is above the time scale cap of 10.
 */
using Perception;
using UnityEngine;
using UnityEngine.UI;

public class SpeedEditor : FloatingWindow
{
	[SerializeField] Slider speed;
	[SerializeField] Text currentSpeed;

	bool lockInput = false;
	float speedVal = 1f;

	static SpeedEditor s_instance = null;

	protected override void OnAwake()
	{
		s_instance = this;
	}

	void OnDestroy()
	{
		s_instance = null;
	}

	protected override void HandleOpening()
	{
		lockInput = true;
		// Inverse of the curve in HandlePercentage: a time scale of 1 has square root 1, which
		// puts the slider at 0.9/9.9, about 0.091.
		speed.value = Mathf.InverseLerp(0.1f, 10f, Mathf.Sqrt(Time.timeScale));
		currentSpeed.text = "Speed: " + Time.timeScale.ToString("F2") + "x" + (speedVal > Time.timeScale ? " Time: " + speedVal.ToString("F2") + "x" : string.Empty);
		lockInput = false;
	}

	public void HandlePercentage(float p)
	{
		if (lockInput) return;

		lockInput = true;
		// Slider p maps to (0.1 + 9.9p) squared, from 0.01 to 100. For example, p = 0.5 gives 5.05
		// squared, about 25.5: Time.timeScale is capped at 10 while speedVal keeps 25.5.
		float v = Mathf.Pow(Mathf.Lerp(0.1f, 10f, p), 2f);
		Time.timeScale = Mathf.Min(10f, v);
		speedVal = v;
		currentSpeed.text = "Speed: " + Time.timeScale.ToString("F2") + "x" + (speedVal > Time.timeScale ? " Time: " + speedVal.ToString("F2") + "x" : string.Empty);
		lockInput = false;
	}

	public void ResetSpeed()
	{
		speed.value = Mathf.InverseLerp(0.1f, 10f, Mathf.Sqrt(1));
	}

	public static float SpeedValue()
	{
		if (s_instance == null) return 1f;
		return s_instance.speedVal;
	}
}
