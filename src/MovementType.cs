/// <summary>
/// How an agent moves: NORMAL and FAST read the speed and animation tables of the agent's
/// template, CUSTOM takes both from the action.
/// </summary>
public enum MovementType
{
	NORMAL,
	FAST,
	CUSTOM
}
