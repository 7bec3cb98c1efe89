/*
 * Serializable container for three inspector-assigned lists of spawn Transforms and
 * SpriteRenderers; it holds data only.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpotData
{
    [SerializeField]
    public List<Transform> _pcSpwanPosition = new List<Transform>();
    [SerializeField]
    public List<SpriteRenderer> _listSprite = new List<SpriteRenderer>();
    [SerializeField]
    public List<Transform> _monsterSpwanPosition = new List<Transform>();
}
