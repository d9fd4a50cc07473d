/// <summary>
/// 誕生日の姫
/// </summary>
public class DailyPrincessesBirthdayDto
{
}
