using UnityEngine;

// marks a UI object whose press does not close the battle log
public class CheckUtil : MonoBehaviour
{
}
