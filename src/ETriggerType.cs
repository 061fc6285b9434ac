/// <summary>
/// SetSkil.trigger_type values that depend on equipment.
/// </summary>
public enum ETriggerType
{
	Equipment = 4,
	StarLevels = 5,
}
