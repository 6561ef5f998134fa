namespace AnimationOrTween
{
	/// <summary>
	/// Direction to animate the tween in.
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
