using EventSystem.Msg;
using UnityEngine;

/// <summary>
/// Has no behaviour; attaching it adds no per-frame work.
/// </summary>
public class RoundEffect : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


}
