/*
 * A clickable battle marker: a click runs EventSelect when it is set. The properties hold a
 * creature, line data and an attack flag for other code to read.
 */
using UnityEngine;

public class UIChaSelect : MonoBehaviour
{
    public System.Action EventSelect { get; set; }
    public Creature SelectCreature { get; set; }
    public LineData SelectLineData { get; set; }
    public bool IsAttackeSelect { get; set; }

    public Collider Collider
    {
        // Looks the component up again on each read.
        get { return GetComponent<Collider>(); }
    }

    void OnClick()
    {
        if (EventSelect != null)
            EventSelect();
    }
}
