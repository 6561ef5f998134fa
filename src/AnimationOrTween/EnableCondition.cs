namespace AnimationOrTween
{
	/// <summary>
	/// Condition that will be used to determine whether a target object should me enabled before the tween is played.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
