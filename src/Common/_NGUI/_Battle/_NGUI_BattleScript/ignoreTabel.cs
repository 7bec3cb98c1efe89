using UnityEngine;

// marks a cell that gets no place in its UITable (a buff icon without a picture)
public class ignoreTabel : MonoBehaviour
{
}
