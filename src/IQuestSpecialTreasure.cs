/// <summary>
/// Identifies a special treasure by its item type together with an id.
/// </summary>
public interface IQuestSpecialTreasure
{
    GameDefine.ItemType itemType { get; }
    int id { get; }
}
