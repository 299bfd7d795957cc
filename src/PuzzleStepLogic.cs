/*
 * A step holds when every AND statement is met and, if OR statements exist, at least one of them
 * is met. A null or empty list sets no requirement, so a step with neither list always holds.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PuzzleStepLogic
{
	public bool ConditionMet()
	{
		bool orMet = false;
		if (this.conditions_and != null && this.conditions_and.Count > 0)
		{
			for (int i = 0; i < this.conditions_and.Count; i++)
			{
				// The first failing AND statement ends the check.
				if (!PuzzleLogicExtension.ConditionMet(this.conditions_and[i]))
				{
					return false;
				}
			}
		}
		if (this.conditions_or == null || this.conditions_or.Count == 0)
		{
			orMet = true;
		}
		else
		{
			for (int j = 0; j < this.conditions_or.Count; j++)
			{
				if (PuzzleLogicExtension.ConditionMet(this.conditions_or[j]))
				{
					orMet = true;
					break;
				}
			}
		}
		return orMet;
	}

	public List<PuzzleLogicStatement> conditions_and;

	public List<PuzzleLogicStatement> conditions_or;

	public string completionEvent = string.Empty;

	public string completionAchievement = string.Empty;
}
