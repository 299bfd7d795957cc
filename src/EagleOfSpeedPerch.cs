/*
 * Runs a timed game-speed boost. Tapping the perch asks the player to watch an ad, and a
 * successful ad sets the target speed to 2 for the configured boost duration. Update eases
 * Time.timeScale toward that target each frame, counts the boost down in unscaled time, and moves
 * the eagle's shadow in loops while the boost lasts. A static instance lets GetCurrentSpeed report
 * the speed, and OnDestroy resets the time scale to 1.
 */
using UnityEngine;

public class EagleOfSpeedPerch : InteractiveObject 
{
	[SerializeField]
	EagleOfSpeedEntity eagle;
	[SerializeField]
	Transform eagleShadow;
	[SerializeField]
	SpriteRenderer eagleShadowSpr;
	[SerializeField]
	Vector3 eagleCenterAround;

	/// <summary>
	/// Set in OnSetup and cleared in OnDestroy. GetCurrentSpeed reports 1 while it is null.
	/// </summary>
	static EagleOfSpeedPerch s_instance = null;

	float currentSpeed = 1f;
	float speedUpDuration = 0f;

	public override void OnSetup()
	{
		s_instance = this;
		EagleOfSpeedTimer.UpdateCounter( this );
	}
	float durationOfBoost { get { return GameSwrveBridge.eagleRes.durationOfBoost; } }

	void OnDestroy()
	{
		Time.timeScale = 1f;
		currentSpeed = 1f;
		speedUpDuration = 0f;

		base.OnDestroy();
		s_instance = null;
	}

	public static float GetCurrentSpeed()
	{
		if( s_instance == null )
			return 1f;
		return s_instance.currentSpeed;
	}

	public bool SpeedUpActivated()
	{
		return speedUpDuration > 0f;
	}
	public float TimeLeft()
	{
		return speedUpDuration;
	}

	public override bool IsPOI()
	{
		// Hidden as a point of interest while a tutorial runs or before the ClothingHut tutorial
		// is done, unless the TutorialDisable trigger has fired.
		if (Tutorial.TutorialController.AnyTutorialActive() || (!GameSave.HasTriggeredOnce("TutorialDisable") && !GameSave.TutorialCompleted("ClothingHut")))
		{
			return false;
		}
		return true;
	}


	public override bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue = true)
	{
		failure = string.Empty;
		return true;
	}
	public override void TouchStart(GameInputControl handler)
	{
		// The offer is blocked under the same tutorial rule, keyed on the CraftingItem tutorial,
		// and is only made while no boost is running.
		if (Tutorial.TutorialController.AnyTutorialActive() || (!GameSave.HasTriggeredOnce("TutorialDisable") && !GameSave.TutorialCompleted("CraftingItem")))
		{
			return;
		}
		if (currentSpeed == 1f)
		{
			AlertPop.ShowYesNo("speedup", "AP_EagleOfSpeed_Title", Utils.Localize("AP_EagleOfSpeed_Msg", new string[] { Utils.SecondsToMinutesString((int)durationOfBoost) }) , delegate(string id, int button)
			{
				if (button == 0)
				{
					VeltaliaAdSystem.PlayAd("ADC005", HandleAdWatched, false);
				}
			},false, 600);
		}
	}

	public override bool InteractWithObject(Vector3 source,InteractiveObject other,bool userInteraction)
	{
		// A villager arriving mid-boost shows a clock bubble. Otherwise the arrival opens the same
		// offer as a tap. Either way the method returns false.
		if (currentSpeed != 1f)
		{
			Villager villager = other as Villager;
			if (villager!=null) 
			{
				villager.SetCurrentThought ("eagleinuse", villager.Identifier);
				villager.ShowBubble ("clock", 4.5f);
			}
			return false;
		}
		
		TouchStart(null);
		return false;
	}

	void HandleAdWatched( bool success )
	{
		// Only a watched ad earns the boost.
		if( !success ) return;
		currentSpeed = 2f;
		speedUpDuration = durationOfBoost;
		EagleOfSpeedTimer.UpdateCounter( this );
	}

	public void Update()
	{
		// Skipped while time scale is zero, so the easing never restarts a paused game.
		if (!GameController.Ready || GameController.Closing || Time.timeScale == .0f ) return;
		// Eases by 0.2 per real second and clamps at the target, so going from 1 to 2 takes 5 real
		// seconds.
		if( currentSpeed > Time.timeScale )
		{
			Time.timeScale += Time.unscaledDeltaTime * 0.2f;
			if( Time.timeScale > currentSpeed ) Time.timeScale = currentSpeed;
		}
		else if( currentSpeed < Time.timeScale )
		{
			Time.timeScale -= Time.unscaledDeltaTime * 0.2f;
			if( Time.timeScale < currentSpeed ) Time.timeScale = currentSpeed;
		}
		if( speedUpDuration > 0f )
		{
			// Counts in unscaled time, so the boost lasts the same real duration at double speed.
			speedUpDuration -= Time.unscaledDeltaTime;
			if( speedUpDuration <= 0f )
			{
				speedUpDuration = 0f;
				currentSpeed = 1f;
			}
			else
			{
				// Special animation for the eagle
				float a = speedUpDuration / durationOfBoost; // 1 - 0
				// As a falls from 1 to 0, p runs from 5π to −5π, which is five full loops around
				// eagleCenterAround. The vertical radius grows with a, and in the last 2 seconds a
				// is recomputed.
				float p = ( a - 0.5f ) * 2f * Mathf.PI * 5f;
				if( speedUpDuration < 2f )
				{
					a = 2f / durationOfBoost + ( 1f - speedUpDuration * 0.5f );
				}
				Vector3 ep = eagleShadow.position;
				ep.x = Mathf.Cos( p ) * 1280f + eagleCenterAround.x;
				ep.y = -Mathf.Sin( p ) * ( 256f + 512f * a ) + eagleCenterAround.y;
				eagleShadow.position = ep;
				// 360 > deg > 0
				float deg = Mathf.Repeat( -p * Mathf.Rad2Deg, 360f );
				// Above the centre the sprite flips vertically and uses a different rotation
				// mapping than below it.
				if( ep.y > eagleCenterAround.y )
				{
					eagleShadowSpr.flipY = true;
					eagleShadow.localRotation = Quaternion.Euler( 0f, 0f, ( deg - 180f ) * 0.5f + 210f );
				}
				else
				{
					eagleShadowSpr.flipY = false;
					eagleShadow.localRotation = Quaternion.Euler( 0f, 0f, deg * 0.5f - 120f  );
				}
			}
		}
	}
}
