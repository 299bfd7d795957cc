using System;

/// <summary>
/// What the game is busy with; several can hold at once, and Normal holds when none of the
/// others does. Tutorials name these in their allowed and halting states.
/// </summary>
[Flags]
public enum GameState
{
	Normal = 1,
	Tutorial = 2,
	Dropoff = 4
}
