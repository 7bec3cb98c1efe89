using UnityEngine;

// while moving, turns the object to face the way it goes (left or right)
public class DirectionChecker : MonoBehaviour
{
    private Vector3 _lastPos;

    void OnEnable()
    {
        _lastPos = transform.position;
    }

    void Update()
    {
        float dx = transform.position.x - _lastPos.x;
        _lastPos = transform.position;
        if (dx == 0f)
            return;
        Vector3 angles = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angles.x, dx > 0f ? 0f : 180f, angles.z);
    }
}
