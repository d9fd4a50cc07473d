/// <summary>
/// 中身の無い応答
/// </summary>
public class EmptyDto
{
}
