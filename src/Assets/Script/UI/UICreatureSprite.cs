using UnityEngine;

// a battle sign shown a moment over a creature (counter, assist, broke, ...)
public class UICreatureSprite : MonoBehaviour
{
    [SerializeField] private float _lifeTime = 1.5f;

    public void SetUI(Transform target)
    {
        UIFollowTarget follow = GetComponent<UIFollowTarget>();
        if (follow == null)
            follow = gameObject.AddComponent<UIFollowTarget>();
        follow.target = target;
        Destroy(gameObject, _lifeTime);
    }
}
