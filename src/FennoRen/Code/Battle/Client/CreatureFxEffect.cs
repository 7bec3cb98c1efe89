/*
 * Holds an inspector-assigned list of effect GameObjects and hands out that same list, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureFxEffect : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _listFxEffect = new List<GameObject>();
    public List<GameObject> ListFxEffect { get { return _listFxEffect; } }
}
