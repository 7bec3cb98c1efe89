// Stand-in for PolyNav's PolyNav2D: the walkable map of a room; no obstacle polygons are authored here, so every path is a straight line.
using UnityEngine;

namespace PolyNav
{
    public class PolyNav2D : MonoBehaviour
    {
    }
}
