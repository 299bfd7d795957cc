// The tutorial's part of the Loading scene: the TutorialController on the canvas, with its message
// panel, speakers, replay button, arrows and the animator that opens and closes the panel.
using TinyDictionary;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The controller is built inactive, so that it wakes once the scene has set what the
	/// serialized-field stand-in does not: the canvas, the speakers, the panel's animator, the
	/// arrow templates and the buttons' handlers.
	/// </summary>
	static void BuildTutorial(Transform canvas)
	{
		GameObject go = Make("TutorialController", canvas, typeof(RectTransform), typeof(TutorialController));
		TutorialController tutorial = go.GetComponent<TutorialController>();
		Set(tutorial, "m_canvasRect", canvas.GetComponent<RectTransform>());

		((Animator)Get(tutorial, "m_animator")).runtimeAnimatorController = TutorialPanelAnimator();

		// The panel is tapped to dismiss its message; the replay button shows it again.
		RectTransform holder = (RectTransform)Get(tutorial, "m_messageHolder");
		holder.gameObject.AddComponent<Button>().onClick.AddPersistentListener(tutorial, "HandleDismiss");
		((GameObject)Get(tutorial, "m_replayMessage")).AddComponent<Button>().onClick.AddPersistentListener(tutorial, "ReplayMessage");

		StringGameObject speakers = (StringGameObject)Get(tutorial, "m_speakers");
		GameObject villain = Make("villain", holder);
		speakers.Add("villain", villain);

		// Arrow templates, copied for each highlighted target.
		foreach (string arrow in new[] { "m_normalArrow", "m_uiArrow" })
		{
			GameObject template = (GameObject)Get(tutorial, arrow);
			template.SetActive(false);
			template.AddComponent<TutorialArrow>();
		}

		Activate(go);
	}

	/// <summary>
	/// The panel opens while "Open" is set, closes when it is cleared, and on "Reopen" closes and
	/// opens again for the next message.
	/// </summary>
	static RuntimeAnimatorController TutorialPanelAnimator()
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.AddState("Closed", 0f);
		controller.AddState("Opening", 0.3f);
		controller.AddState("Opened", 0f);
		controller.AddState("Closing", 0.3f);
		controller.AddState("Reclosing", 0.3f);
		controller.AddTransition("Closed", "Opening", "Open", true);
		controller.AddTransition("Opening", "Opened");
		controller.AddTransition("Opened", "Closing", "Open", false);
		controller.AddTransition("Opened", "Reclosing", "Reopen", true);
		controller.AddTransition("Closing", "Closed");
		controller.AddTransition("Reclosing", "Opening");
		return controller;
	}
}
