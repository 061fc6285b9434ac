/// <summary>
/// 消息类型
/// </summary>
public enum MsgType
{
    ePlayer = 0, // 普通消息
    eGang = 1, // 帮派消息
    /// <summary>
    /// System kinds start at 101, kept apart from player and gang kinds.
    /// </summary>
    eSystem = 101, // 系统消息
    eGangSystem = 102, // 帮派系统消息
}

public enum SysType
{
    eSystem, // 系统
    eGangSystem, // 帮派系统
}

public enum PlayerType
{
    eNor, // 普通
    eSquad_g, // 武将出战
    eSquad_f, // 玩家武器出战
}
