/*
 * A serializable emoji record. Its two image-name properties join the category name and the index.
 * For People and index 7, DefaultImageSourceName gives People_007 (D3 pads to three digits), and
 * PackageImageSourceName gives People_7.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class NGUIEmoji
{
    public string shortCode;
    public string unicode;
    public int index;
    public Category category = Category.People;
    public List<Sprite> sprites;

    public override string ToString()
    {
        return shortCode;
    }

    public string DefaultImageSourceName
    {
        get { return category + "_" + index.ToString( "D3" ); }
    }

    public string PackageImageSourceName
    {
        get { return category + "_" + index; }
    }
}
