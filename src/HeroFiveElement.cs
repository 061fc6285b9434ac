/// <summary>
/// A hero's five_element (Diamond: all elements).
/// </summary>
public enum HeroFiveElement
{
	Gold = 1,
	Wood = 2,
	Water = 3,
	Fire = 4,
	Earth = 5,
	Diamond = 6,
}
