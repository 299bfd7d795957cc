/*
 * Describes a puzzle as a list of steps and measures how many are satisfied. A puzzle whose
 * chapter is later than the saved chapter counts 0, a puzzle the save marks done counts every
 * step, and otherwise each step's ConditionMet is tallied.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PuzzleLogicDefinition
{
	/// <summary>
	/// Rebuilds relatedObjects as the distinct object ids from every step's AND and OR statements,
	/// in first-seen order; the list is not serialized, so this must run before it is read.
	/// </summary>
	public void PopulateRelatedObjects()
	{
		this.relatedObjects = new List<string>();
		for (int i = 0; i < this.steps.Count; i++)
		{
			if (this.steps[i].conditions_and != null)
			{
				for (int j = 0; j < this.steps[i].conditions_and.Count; j++)
				{
					if (!this.relatedObjects.Contains(this.steps[i].conditions_and[j].objectId))
					{
						this.relatedObjects.Add(this.steps[i].conditions_and[j].objectId);
					}
				}
			}
			if (this.steps[i].conditions_or != null)
			{
				for (int k = 0; k < this.steps[i].conditions_or.Count; k++)
				{
					if (!this.relatedObjects.Contains(this.steps[i].conditions_or[k].objectId))
					{
						this.relatedObjects.Add(this.steps[i].conditions_or[k].objectId);
					}
				}
			}
		}
	}

	public int GetSteps()
	{
		// A chapter of zero or less disables the gate.
		if (this.chapter > 0 && GameSave.IslandGenericSave.chapter < this.chapter)
		{
			return 0;
		}
		if (GameSave.CheckPuzzleAlreadyDone(this.puzzleId))
		{
			return this.steps.Count;
		}
		int stepsMet = 0;
		for (int i = 0; i < this.steps.Count; i++)
		{
			if (this.steps[i].ConditionMet())
			{
				stepsMet++;
			}
		}
		return stepsMet;
	}

	public float GetProgress()
	{
		// With 2 of 4 steps met this gives 0.5; an empty steps list gives 0/0, which is NaN.
		return (float)this.GetSteps() / this.steps.Count;
	}

	public string puzzleId;

	public string puzzleIconUnfinished;

	public string puzzleIconFinished;

	public int chapter;

	public List<PuzzleStepLogic> steps;

	public int lavastones;

	[NonSerialized]
	public List<string> relatedObjects;
}
