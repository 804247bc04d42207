/// <summary>
/// Only OnClick exists; EventTriggerListener.SetEventHandle ignores any other value.
/// </summary>
public enum EnumTouchEventType
{
    OnClick,
}
