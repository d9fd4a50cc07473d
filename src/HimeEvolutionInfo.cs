/*
 * Holds an evolution id and its list of material entries, each a hime id and a count. It can be
 * built from another instance or from UH.PrincessEvolutionInfo, and both Set overloads copy the
 * list entry by entry. The properties expose the fields read-only, but the list itself can still
 * be changed by the caller.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ヒメ進化情報
/// </summary>
public class HimeEvolutionInfo
{
    public int id;
    public List<HimeEvolutionMaterialInfo> material;

    public HimeEvolutionInfo()
    {
    }

    public HimeEvolutionInfo(int id, List<HimeEvolutionMaterialInfo> material)
    {
        this.id = id;
        this.material = material;
    }
        
    public HimeEvolutionInfo(HimeEvolutionInfo copyClass)
    {
        Set(copyClass);
    }
    
    public HimeEvolutionInfo(UH.PrincessEvolutionInfo copyClass)
    {
        Set(copyClass);
    }

    /// <summary>
    /// ヒメ進化情報をコピー
    /// </summary>
    /// <param name="copyClass"></param>
    public void Set(HimeEvolutionInfo copyClass)
    {
        if (copyClass == null)
        {
            // A null source logs a warning and leaves both fields as they are.
            Debug.LogWarning("HimeEvolutionInfo copyClass Nothing!");
            return;
        }
        id = copyClass.id;
        // With a null or empty source list, material is not reassigned. A fresh object keeps null,
        // and an object already in use keeps its old list.
        if (copyClass.material != null && copyClass.material.Count > 0)
        {
            material = new List<HimeEvolutionMaterialInfo>();
            foreach (HimeEvolutionMaterialInfo m in copyClass.material)
            {
                // New entries are built so that later edits to the source's entries do not reach
                // this copy.
                material.Add(new HimeEvolutionMaterialInfo(m.himeId, m.num));
            }
        }
    }
    
    /// <summary>
    /// ヒメ進化情報をコピー
    /// </summary>
    /// <param name="copyClass"></param>
    public void Set(UH.PrincessEvolutionInfo copyClass)
    {
        if (copyClass == null)
        {
            Debug.LogWarning("HimeEvolutionInfo copyClass Nothing!");
            return;
        }
        id = copyClass.id;
        if (copyClass.material != null && copyClass.material.Count > 0)
        {
            material = new List<HimeEvolutionMaterialInfo>();
            foreach (UH.PrincessEvolutionMaterialInfo m in copyClass.material)
            {
                // Each UH material entry is turned into a local entry using the same two values.
                material.Add(new HimeEvolutionMaterialInfo(m.himeId, m.num));
            }
        }
    }

    /// <summary>
    /// id
    /// </summary>
    public int Id
    {
        get { return id; }
    }

    /// <summary>
    /// マテリアル
    /// </summary>
    public List<HimeEvolutionMaterialInfo> Material
    {
        // This returns the stored list itself, so changes made by callers go straight into this
        // object.
        get { return material; }
    }
}

/// <summary>
/// ヒメ進化マテリアル
/// </summary>
public class HimeEvolutionMaterialInfo
{
    public HimeEvolutionMaterialInfo()
    {}

    public HimeEvolutionMaterialInfo(int himeId, int num)
    {
        this.himeId = himeId;
        this.num = num;
    }

    public int himeId { get; set; }
    public int num { get; set; }
}
