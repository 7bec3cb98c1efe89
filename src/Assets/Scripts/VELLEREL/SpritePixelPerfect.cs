/*
 * Centres this camera on a creature's collider bounds and sizes it to fit their height.
 */
using UnityEngine;

// fits the view camera to the creature
public class SpritePixelPerfect : MonoBehaviour
{
    /// <summary>
    /// Extra room around the creature: 1.1 leaves 10% above and below it.
    /// </summary>
    [SerializeField] private float _margin = 1.1f;

    public void Zoom(Creature creature)
    {
        Camera cam = GetComponent<Camera>();
        Bounds bound = creature.GetColliderBound();
        if (cam == null || bound.size.y <= 0f)
            return;
        // Orthographic size is half the view height, so extents.y of 2 with margin 1.1 gives 2.2.
        cam.orthographicSize = bound.extents.y * _margin;
        Vector3 pos = cam.transform.position;
        cam.transform.position = new Vector3(bound.center.x, bound.center.y, pos.z);
    }
}
