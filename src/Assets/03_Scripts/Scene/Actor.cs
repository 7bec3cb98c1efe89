using UnityEngine;

// the root of a (2D) character model: its name and its special touch part
public class Actor : MonoBehaviour
{
    public string actor_name;

    [SerializeField] private GameObject _goSpecialTouch;

    public bool IsAndroidCreate { get; set; }

    public GameObject GetSpecialTouch()
    {
        return _goSpecialTouch;
    }
}
