/*
 * A special treasure entry keyed by item type and id, with a get flag.
 */
using JsonFx.Json;

public interface IUserQuestSpecialTreasure
{
	GameDefine.ItemType type { get; }
    int id { get; }
    bool get { get; }
}
