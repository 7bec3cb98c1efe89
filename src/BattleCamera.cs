/*
 * Lets the main camera's opening animation play once, then disables its Animator once the length
 * of the state it starts in has elapsed, which leaves the camera in its final pose.
 */
using EventSystem;
using EventSystem.Msg;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleCamera : MonoSingleton<BattleCamera>
{

    [SerializeField]
    Animator _mainCam;


    void Start()
    {
        StartCoroutine(coMainCameraend(_mainCam.GetCurrentAnimatorStateInfo(0).length));
    }

    IEnumerator coMainCameraend(float time)
    {
        yield return new WaitForSeconds(time);

        _mainCam.enabled = false;
    }
}
