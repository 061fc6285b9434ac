/// <summary>
/// Four link kinds, numbered from zero in order, starting with eUser.
/// </summary>
public enum LinkType
{
    eUser,
    eSquad,
    eEquip,
    eGener,
}
