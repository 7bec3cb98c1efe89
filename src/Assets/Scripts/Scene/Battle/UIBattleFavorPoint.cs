/*
 * Shows a favor point text; SelfDestroy destroys the whole GameObject.
 */
using UnityEngine;

public class UIBattleFavorPoint : MonoBehaviour
{
    [SerializeField]
    private UILabel _lblFavorPoint;

    public void SetFavorPoint(string point)
    {
        _lblFavorPoint.text = point;
    }

    public void SelfDestroy()
    {
        Destroy(this.gameObject);
    }
}
