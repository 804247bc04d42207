/// <summary>
/// Three states with default values: idle 0, comeIn 1, show 2.
/// </summary>
public enum EnumTotalStateMachine { idle, comeIn, show }
