/*
 * Shows a location and chapter title, then removes itself after the animator's current state has
 * played its full length, counted from Start.
 */
using UnityEngine;
using System.Collections;

public class UIBGtitle : MonoBehaviour 
{
    [SerializeField] UILabel _lblLocation;
    [SerializeField] UILabel _lblChapter;
    [SerializeField] Animator _animator;

    IEnumerator Start()
    {
        float time = _animator.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }

    public void SetLocationText(string text, string chapter)
    {
        _lblLocation.text = text;
        _lblChapter.text = chapter;
    }
}
