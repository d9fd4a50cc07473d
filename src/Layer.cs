/// <summary>
/// UIのレイヤー番号
/// </summary>
public enum Layer
{
	MenuEventFront = 14,
	TopUI = 15,
}
