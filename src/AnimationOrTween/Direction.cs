namespace AnimationOrTween
{
	/// <summary>
    /// Direction that animation will play on a button click.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// Forward and Reverse are 1 and -1, matching DisableCondition's signs.
        /// </summary>
        Toggle = 0,
        Forward = 1,
        Reverse = -1,
    }
}
