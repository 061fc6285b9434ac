namespace AnimationOrTween
{
	/// <summary>
    /// Specify what happens when the animation is toggled using IsActive() when the target object is disabled.
    /// </summary>

    public enum EnableCondition
    {
        /// <summary>
        /// Values are implicit, 0 to 2, so reordering changes their numbers.
        /// </summary>
        DoNothing,
        EnableThenPlay,
        IgnoreDisabledState,
    }
}
