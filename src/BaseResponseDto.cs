/// <summary>
/// API応答DTOの基底
/// </summary>
public class BaseResponseDto
{
}
