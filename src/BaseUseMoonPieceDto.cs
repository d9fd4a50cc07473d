/// <summary>
/// Used MoonPiece.
/// </summary>
public class BaseUseMoonPieceDto
{
	/// <summary>
	/// Gets or sets the moon piece.
	/// </summary>
	public int moonPiece;
}

/// <summary>
/// MoonPiece information.
/// </summary>
public class MoonPiecePointDto
{
	/// <summary>
	/// Gets or sets the possession.
	/// </summary>
	public int possession;

	/// <summary>
	/// Gets or sets the disappear.
	/// </summary>
	public int disappear;
}
