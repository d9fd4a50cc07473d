/// <summary>
/// Use moon piece continue.
/// </summary>
public class UseMoonPieceContinueDto : BaseUseMoonPieceDto
{

}
