/// <summary>When a mission shows in an NPC's menu: always, or once talked about targetCount times.</summary>
public enum NotHideType
{
    None = 0,
    TalkManyTimes,
}
