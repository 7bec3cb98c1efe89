/*
 * Shows one dialog history entry by setting its label to the given text.
 */
using UnityEngine;

public class UIDilogNovelHistory : MonoBehaviour 
{
    [SerializeField] UILabel _lbl;

	public void SetDialogNovelHistory(string text)
    {
        _lbl.text = text;
    }
}
