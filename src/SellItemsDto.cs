/// <summary>
/// Reply to an item sale, holding a single silver gem quantity.
/// </summary>
public class SellItemsDto
{
    // シルバージェム数量
    public int gameMoney { get; set; }
}
