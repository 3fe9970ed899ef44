/// <summary>A mission's dialogs: when picked up, while not done, when done.</summary>
public enum DialogType
{
    PickUp = 0,
    Undone,
    Success,
}
