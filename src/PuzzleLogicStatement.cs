/*
 * One comparison test: an operator, the object id, a reference value and a reference name.
 */
using System;

[Serializable]
public class PuzzleLogicStatement
{
	public PuzzleLogicStatement.Condition condition;

	public string objectId = string.Empty;

	public string referenceValue = string.Empty;

	public string referenceName = string.Empty;

	public enum Condition
	{
		equals,
		not_equal,
		greater,
		lesser,
		greater_or_equal,
		lesser_or_equal
	}
}
