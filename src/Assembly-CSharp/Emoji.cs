using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Emoji
/// </summary>
[Serializable]
public class Emoji
{
    // 名称
    public string shortCode;
    // Unicode
    public string unicode;
    // All category index
    public int index;
    // images
    public List<Sprite> sprites;
    // 分类
    public Category category = Category.People;

    /// <summary>
    /// 获取图片名称
    /// </summary>
    /// <returns>The emoji source name.</returns>
    public string DefaultImageSourceName
    {
        get
        {
            // The index is padded to three digits: People with index 7 gives "People_007".
            return category + "_" + index.ToString("D3");
        }
    }

    public string PackageImageSourceName
    {
        get
        {
            // Unpadded: People with index 7 gives "People_7".
            return category + "_" + index;
        }
    }

    public override string ToString()
    {
        return shortCode;
    }
}
