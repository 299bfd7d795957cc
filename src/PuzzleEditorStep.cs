/*
 * Fills one editor row with the state of a single step of a puzzle definition. Setup looks up
 * saved progress for the entry to show whether this step was saved, and asks the step logic
 * whether the whole step is met. It then rebuilds the condition list. Old condition objects are
 * destroyed except the two separators. One prefab instance is created per AND condition and then
 * per OR condition. Each instance shows its own met flag and a four-line text of object ID,
 * reference name, operator and reference value.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleEditorStep : MonoBehaviour
{
	PuzzleEditorEntry entry;

	[SerializeField] Text info;
	[SerializeField] GameObject completed;
	[SerializeField] GameObject saved;
	[Space]

	[SerializeField] GameObject conditionPrefab;
	[SerializeField] Transform conditionHolder;

	[SerializeField] Transform andHolder;
	[SerializeField] GameObject andCompleted;

	[SerializeField] Transform orHolder;
	[SerializeField] GameObject orCompleted;

	public void Setup(PuzzleEditorEntry entry, int step)
	{
		this.entry = entry;

		// Stays null when the progress save has no entry for this puzzle ID, which hides the saved
		// marker.
		PuzzleProgressSave.Puzzle save = null;
		if (GameSave.PuzzleProgressSave.puzzles.ContainsKey(entry.ID))
		{
			save = GameSave.PuzzleProgressSave.puzzles[entry.ID];
		}

		PuzzleLogicDefinition puzzle = entry.Definition;
		// steps is indexed directly, so step must be a valid index into the definition's step
		// list.
		PuzzleStepLogic stepLogic = puzzle.steps[step];

		// The saved marker shows only when this step index is recorded in the puzzle's saved
		// progress.
		saved.SetActive(save != null && save.step.Contains(step));
		completed.SetActive(stepLogic.ConditionMet());

		// remove all, keep seperator
		for (int i = conditionHolder.childCount - 1; i >= 0; i--)
		{
			Transform child = conditionHolder.GetChild(i);
			if (child.name == "AndSeperator" || child.name == "OrSeperator") continue;
			Destroy(child.gameObject);
		}

		info.text = "Step #" + step;

		andHolder.SetAsFirstSibling();

		GameObject conditionHolderObject = null;
		Transform conditionSeperator = null;
		Text conditionText = null;

		// AND starts as met and any unmet condition clears it; OR starts unmet and any met
		// condition sets it. For example, AND results true, false give false, while OR results
		// false, true give true.
		bool hasAndCompleted = true;
		bool hasOrCompleted = false;

		for (int i = 0; i < stepLogic.conditions_and.Count; i++)
		{
			conditionHolderObject = Instantiate(conditionPrefab);
			conditionHolderObject.SetActive(true);
			// Passing false keeps the prefab's local position, rotation and scale under the new
			// parent.
			conditionHolderObject.transform.SetParent(conditionHolder, false);

			bool conditionMet = stepLogic.conditions_and[i].ConditionMet();
			if (conditionMet == false)
				hasAndCompleted = false;
			conditionHolderObject.transform.Find("Completed").gameObject.SetActive(conditionMet);

			// A condition value outside the six listed cases leaves the operator text empty.
			string eq = string.Empty;
			switch (stepLogic.conditions_and[i].condition)
			{
				case PuzzleLogicStatement.Condition.equals:
					eq = "==";
					break;
				case PuzzleLogicStatement.Condition.greater:
					eq = ">";
					break;
				case PuzzleLogicStatement.Condition.greater_or_equal:
					eq = ">=";
					break;
				case PuzzleLogicStatement.Condition.lesser:
					eq = "<";
					break;
				case PuzzleLogicStatement.Condition.lesser_or_equal:
					eq = "<=";
					break;
				case PuzzleLogicStatement.Condition.not_equal:
					eq = "!=";
					break;
			}
			// For example, objectId "rock", referenceName "state", equals and referenceValue 2
			// show as four lines: rock, state, ==, 2.
			conditionHolderObject.transform.Find("Text").GetComponent<Text>().text =
				stepLogic.conditions_and[i].objectId + "\n" +
				stepLogic.conditions_and[i].referenceName + "\n" +
				eq + "\n" +
				stepLogic.conditions_and[i].referenceValue;
		}

		// With no AND conditions hasAndCompleted stays true, so the count check is what keeps the
		// marker hidden for an empty list.
		andCompleted.SetActive(hasAndCompleted && stepLogic.conditions_and.Count > 0);


		orHolder.SetAsLastSibling();

		for (int i = 0; i < stepLogic.conditions_or.Count; i++)
		{
			conditionHolderObject = Instantiate(conditionPrefab);
			conditionHolderObject.SetActive(true);
			conditionHolderObject.transform.SetParent(conditionHolder, false);

			bool conditionMet = stepLogic.conditions_or[i].ConditionMet();
			if (conditionMet)
				hasOrCompleted = true;
			conditionHolderObject.transform.Find("Completed").gameObject.SetActive(conditionMet);

			string eq = string.Empty;
			switch (stepLogic.conditions_or[i].condition)
			{
				case PuzzleLogicStatement.Condition.equals:
					eq = "==";
					break;
				case PuzzleLogicStatement.Condition.greater:
					eq = ">";
					break;
				case PuzzleLogicStatement.Condition.greater_or_equal:
					eq = ">=";
					break;
				case PuzzleLogicStatement.Condition.lesser:
					eq = "<";
					break;
				case PuzzleLogicStatement.Condition.lesser_or_equal:
					eq = "<=";
					break;
				case PuzzleLogicStatement.Condition.not_equal:
					eq = "!=";
					break;
			}
			conditionHolderObject.transform.Find("Text").GetComponent<Text>().text =
				stepLogic.conditions_or[i].objectId + "\n" +
				stepLogic.conditions_or[i].referenceName + "\n" +
				eq + "\n" +
				stepLogic.conditions_or[i].referenceValue;
		}

		// With no OR conditions the marker stays hidden, because hasOrCompleted starts false.
		orCompleted.SetActive(hasOrCompleted);
	}
}
