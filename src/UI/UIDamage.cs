/*
 * Shows a damage number over a world target through the HUD camera and lets it rise over time.
 * Critical hits get red text and a trailing "!".
 */
using UnityEngine;

public class UIDamage : MonoBehaviour
{
    public enum DamageFontType
    {
        Enemy,
    }

    private const float RISE_SPEED = 0.3f;

    [SerializeField] private UILabel _lblDamage;

    private Transform _target;
    private bool _following;
    private float _rise;

    public void SetDamage(DamageFontType type, int damage, bool following, Transform target, byte critical)
    {
        _target = target;
        _following = following;
        _rise = 0f;
        _lblDamage.text = critical > 0 ? Common.COLOR_RED + damage + "!" + Common.COLOR_END : damage.ToString();
        UpdatePosition();
    }

    void LateUpdate()
    {
        // _rise grows by 0.3 per second. A following label adds it to the tracked position, while
        // a fixed label just moves up by the same amount.
        _rise += RISE_SPEED * Time.deltaTime;
        if (_following)
            UpdatePosition();
        else
            transform.position += Vector3.up * (RISE_SPEED * Time.deltaTime);
    }

    // the target (game camera) seen through the UI camera
    void UpdatePosition()
    {
        Camera game = MonoSingleton<UIDamageSpawner>.Instance.GameCamera;
        Camera hud = MonoSingleton<UIDamageSpawner>.Instance.HUDCamera;
        // If there is no target or camera, the label keeps its last position.
        if (_target == null || game == null || hud == null)
            return;
        Vector3 screen = game.WorldToScreenPoint(_target.position);
        screen.z = 0f;
        Vector3 pos = hud.ScreenToWorldPoint(screen);
        transform.position = new Vector3(pos.x, pos.y + _rise, transform.position.z);
    }
}
