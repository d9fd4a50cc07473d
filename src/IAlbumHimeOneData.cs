/*
 * Pairs an id with an album type; the interface exposes both read-only, while the class keeps
 * public setters for filling in entries.
 */
using UnityEngine;

public class AlbumHimeOneData : IAlbumHimeOneData
{
    public AlbumHimeOneData()
    {
    }

    public AlbumHimeOneData(int id, GameDefine.HimeAlbumType type)
    {
        this.id = id;
        this.type = type;
    }

    public AlbumHimeOneData(IAlbumHimeOneData copyClass)
    {
        // On null, only a warning is logged, so id stays 0 and type keeps its default value.
        if (copyClass == null)
        {
            Debug.LogWarning("AlbumHimeOneData copyClass Nothing!");
            return;
        }

        this.id = copyClass.id;
        this.type = copyClass.type;
    }

    public int id { get; set; }
    public GameDefine.HimeAlbumType type { get; set; }

}

public interface IAlbumHimeOneData
{
    int id { get; }
    GameDefine.HimeAlbumType type { get; }
}
