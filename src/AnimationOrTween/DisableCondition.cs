namespace AnimationOrTween
{
	/// <summary>
    /// Specify what happens when the animation direction is being changed.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// Signs match Direction, with -1 for reverse, 1 for forward and 0 for neither.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
