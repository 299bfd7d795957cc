using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
	/// <summary>
	/// One running tutorial. It plays its definition's steps in turn through the controller and
	/// keeps its progress in the tutorial's save.
	/// A step first does its type's work: "Message" shows its action, a text key, said by its
	/// speaker; "Give" grants a currency ("LS_50"); "Resource" grants items ("Wood_3", or "Wood"
	/// for one). Its targets, object paths ("//" then a scene path) or island object ids, get the
	/// highlight arrow, each pointing from the target before it, and are locked with the input
	/// (lockInput: only they take touches, a button through a proxy laid over it, and forceUI
	/// gives any target a proxy) or forced (forceInput: a touch on one completes the step);
	/// lockMap locks the map.
	/// The step then waits for what its complete names: "dismiss" (its message dismissed) or a
	/// flag (the flag triggered); with neither that nor forced input, it completes at once. A step
	/// with save writes the progress and saves at once, so a tutorial cut short resumes there.
	/// While the game is in one of the step's or the tutorial's haltOnStates, the tutorial halts
	/// and lets go of its targets; it goes on with the same step after.
	/// </summary>
	public class TutorialInstance
	{
		private const string Dismiss = "dismiss";

		private readonly TutorialDefinition m_definition;
		private readonly TutorialController m_controller;
		private readonly List<GameObject> m_targets = new List<GameObject>();

		private TutorialSave m_save;
		private int m_step;
		private bool m_registered;
		private bool m_halted;
		private bool m_stepRunning;
		private bool m_messageShown;
		private bool m_messagePending;

		private TutorialInstance(TutorialDefinition definition, TutorialController controller)
		{
			m_definition = definition;
			m_controller = controller;
		}

		public string ID
		{
			get { return m_definition.id; }
		}

		/// <summary>
		/// Running and not halted.
		/// </summary>
		public bool IsActive
		{
			get { return m_registered && !m_halted; }
		}

		private TutorialStepDefinition Step
		{
			get { return m_definition.steps[m_step]; }
		}

		/// <summary>
		/// Starts the tutorial with this id, or goes on with it from the step its save holds when
		/// it was left active. Null when no definition has the id.
		/// </summary>
		public static TutorialInstance CreateInstance(string id, TutorialController controller)
		{
			TutorialDefinition definition = DataStorage.GetTutorial(id);
			if (definition == null)
			{
				DebugTool.LogError("Tutorial not found: " + id);
				return null;
			}
			TutorialInstance instance = new TutorialInstance(definition, controller);
			instance.Register();
			return instance;
		}

		private void Register()
		{
			m_save = GameSave.GetTutorial(ID);
			if (m_save == null)
			{
				m_save = new TutorialSave();
				m_save.id = ID;
			}
			m_step = m_save.active ? m_save.step : 0;
			m_save.step = m_step;
			m_save.active = true;
			GameSave.Tutorials.SetObject(m_save);

			m_registered = true;
			EventManager.Game.FlagTriggered += HandleFlag;
			EventManager.Tutorial.MessageShown += HandleMessageShown;
			EventManager.Tutorial.MessageDismissed += HandleMessageDismissed;
			m_controller.RegisterTutorial(this);

			m_halted = HaltedByState();
			if (m_halted)
			{
				GameController.UpdateGameState();
			}
			else
			{
				StartStep();
			}
		}

		/// <summary>
		/// Ends the tutorial where it is, its save kept as it is, and lets go of what it holds.
		/// </summary>
		public void Unregister()
		{
			if (!m_registered) return;

			ReleaseStep();
			HideMessage();
			m_registered = false;
			EventManager.Game.FlagTriggered -= HandleFlag;
			EventManager.Tutorial.MessageShown -= HandleMessageShown;
			EventManager.Tutorial.MessageDismissed -= HandleMessageDismissed;
			m_controller.UnregisterTutorial(this);
		}

		/// <summary>
		/// Marks the tutorial done without playing the rest of its steps.
		/// </summary>
		public void ForceComplete()
		{
			if (!m_registered) return;

			ReleaseStep();
			Finish();
		}

		public bool ForcedInteraction()
		{
			return m_definition.forcedInteraction;
		}

		/// <summary>
		/// True while the current step waits for this flag.
		/// </summary>
		public bool IsListeningForFlag(string flag)
		{
			return IsActive && m_stepRunning && !string.IsNullOrEmpty(flag) && flag != Dismiss && Step.complete == flag;
		}

		/// <summary>
		/// Halts the tutorial when the game enters a halting state, and goes on when it leaves.
		/// </summary>
		public void ProcessUpdate()
		{
			if (!m_registered) return;

			bool halted = HaltedByState();
			if (halted == m_halted) return;

			m_halted = halted;
			if (halted)
			{
				ReleaseStep();
				HideMessage();
				GameController.UpdateGameState();
			}
			else
			{
				GameController.UpdateGameState();
				StartStep();
			}
		}

		/// <summary>
		/// A forced target of the current step was touched.
		/// </summary>
		public void HandleTargetTouched(string id)
		{
			if (IsActive && m_stepRunning && Step.forceInput && Step.target.Contains(id))
			{
				CompleteStep();
			}
		}

		private bool HaltedByState()
		{
			GameState[] states = EnumConvert.SplitFlags(GameController.CurrentGameState);
			for (int i = 0; i < states.Length; i++)
			{
				string state = states[i].ToStringName();
				if (m_definition.haltOnStates.Contains(state) || (m_step < m_definition.steps.Count && Step.haltOnStates.Contains(state)))
				{
					return true;
				}
			}
			return false;
		}

		private void StartStep()
		{
			if (m_step >= m_definition.steps.Count)
			{
				Finish();
				return;
			}

			TutorialStepDefinition step = Step;
			m_stepRunning = true;
			m_messageShown = false;

			if (step.lockInput) m_controller.LockInput();
			if (step.lockMap) m_controller.LockMap();

			string previous = string.Empty;
			for (int i = 0; i < step.target.Count; i++)
			{
				List<GameObject> found = m_controller.ProcessTarget(step.target[i]);
				for (int t = 0; t < found.Count; t++)
				{
					m_controller.SetTarget(ID, step.target[i], previous, found[t], step.highlight, step.forceInput, step.forceUI);
					m_controller.SetTargetLock(step.lockInput, step.target[i], found[t], ID, step.highlight, previous, step.forceUI);
					m_targets.Add(found[t]);
				}
				previous = step.target[i];
			}

			switch (step.type)
			{
				case "Message":
					// A message the step waits on to be dismissed is not kept for replay.
					m_controller.SetMessage(ID, step.speaker, step.action, step.complete == Dismiss);
					m_messagePending = true;
					break;
				case "Give":
					Give(step.action);
					break;
				case "Resource":
					GainResource(step.action);
					break;
			}

			if (string.IsNullOrEmpty(step.complete) && !step.forceInput)
			{
				CompleteStep();
			}
		}

		private void ReleaseStep()
		{
			if (!m_stepRunning) return;

			m_stepRunning = false;
			TutorialStepDefinition step = Step;
			for (int i = 0; i < m_targets.Count; i++)
			{
				if (m_targets[i] != null)
				{
					m_controller.ReleaseTargetLock(m_targets[i]);
					m_controller.ReleaseTarget(ID, m_targets[i]);
				}
			}
			m_targets.Clear();

			if (step.lockInput) m_controller.UnlockInput();
			if (step.lockMap) m_controller.UnlockMap();
		}

		/// <summary>
		/// Closes this tutorial's message, shown or still on its way.
		/// </summary>
		private void HideMessage()
		{
			if (m_messagePending || m_controller.ShowingMessageForTutorial(ID))
			{
				m_controller.DismissMessage(true);
			}
			m_messagePending = false;
		}

		private void CompleteStep()
		{
			TutorialStepDefinition step = Step;
			ReleaseStep();
			m_step++;

			if (step.save)
			{
				m_save.step = m_step;
				GameSave.Tutorials.SetObject(m_save);
				SaveController.ForceSave(true);
			}

			StartStep();
		}

		private void Finish()
		{
			m_save.step = m_definition.steps.Count;
			m_save.active = false;
			m_save.done = true;
			GameSave.Tutorials.SetObject(m_save);
			Unregister();
		}

		/// <summary>
		/// "&lt;currency&gt;_&lt;amount&gt;"; an amount that does not parse or is not positive
		/// grants nothing.
		/// </summary>
		private static void Give(string action)
		{
			int split = action.IndexOf('_');
			int amount;
			if (split > 0 && int.TryParse(action.Substring(split + 1), out amount) && amount > 0)
			{
				string currency = action.Substring(0, split);
				GameSave.GainCurrency(currency, amount, "from_tutorial");
				AnalyticSystem.VirtualCurrencyGiven(currency, amount);
			}
		}

		/// <summary>
		/// "&lt;item&gt;_&lt;count&gt;", the count after the last underscore; a bare item is one.
		/// </summary>
		private static void GainResource(string action)
		{
			int split = action.LastIndexOf('_');
			int amount = 1;
			string item = action;
			if (split >= 0)
			{
				item = action.Substring(0, split);
				int.TryParse(action.Substring(split + 1), out amount);
			}
			if (amount > 0)
			{
				GameSave.GainItem(item, "resource", amount);
			}
		}

		private void HandleFlag(string flag, bool alreadyTriggered)
		{
			if (IsListeningForFlag(flag))
			{
				CompleteStep();
			}
		}

		/// <summary>
		/// Another message shown in the panel replaces this step's.
		/// </summary>
		private void HandleMessageShown(string tutorial, bool onlyOnce, string message)
		{
			m_messagePending = false;
			m_messageShown = IsActive && m_stepRunning && tutorial == ID && Step.type == "Message" && message == Step.action;
		}

		private void HandleMessageDismissed()
		{
			bool shown = m_messageShown;
			m_messageShown = false;
			m_messagePending = false;
			if (shown && IsActive && m_stepRunning && Step.complete == Dismiss)
			{
				CompleteStep();
			}
		}
	}
}
