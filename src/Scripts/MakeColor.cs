/*
 * A ScriptableObject asset holding named colours; GetColor returns the first entry whose name
 * matches, or white if none does.
 */
using System.Xml.Serialization;
using UnityEngine;

public class MakeColor : ScriptableObject
{
    public ItemColor[] items;

        public Color GetColor(string name)
        {
            ItemColor itemColor = System.Array.Find(items, (ItemColor c) => c.colorName == name);
            if (itemColor == null)
                return Color.white;

            return itemColor.color;
        }
}
/// <summary>
/// A serializable name and colour pair, with a copy constructor.
/// </summary>
[System.Serializable]
public class ItemColor
{
    public Color color;
    public string colorName;
    
    public ItemColor(ItemColor clone)
    {
        this.color = clone.color;
        this.colorName = clone.colorName;
    }
}
