namespace AnimationOrTween
{
	/// <summary>
	/// Condition that will be used to determine whether a tween should be disabled after it's finished playing.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
