/*
 * Loads every sprite in the Resources folder "2048Atlas" once, keyed by its name parsed as an int,
 * so each name must be a unique number.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ResourceLoading
{
    private static Dictionary<int, Sprite> sprdic;
    static ResourceLoading()
    {
        sprdic = new Dictionary<int, Sprite>();
        var spr = Resources.LoadAll<Sprite>("2048Atlas");
        foreach (Sprite s in spr)
        {

            sprdic.Add(int.Parse(s.name), s);
        }
    }

    public static Sprite GetSprite(int num)
    {
        return sprdic[num];
    }
}
