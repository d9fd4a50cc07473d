/// <summary>
/// Gacha hime work.チケットガチャ・ペアチケットガチャで使われる姫絵のデータ
/// </summary>
public class GachaHimeWork
{
	/// <summary>
	/// Stores both arguments as given, null included, so the two values stay paired in one object.
	/// </summary>
	public GachaHimeWork( HimeWork phimeWork, HimeInfo phimeInfo )
	{
		himeWork = phimeWork;
		himeInfo = phimeInfo;
	}
	/// <summary>
	/// Private setters mean the pair cannot be replaced after construction.
	/// </summary>
	public HimeWork himeWork { get; private set; }
	public HimeInfo himeInfo { get; private set; }
}
