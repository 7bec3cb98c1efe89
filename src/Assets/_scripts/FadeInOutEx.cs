using UnityEngine;

// covers the screen with a texture (fadeOut) or uncovers it (on start); the caller changes the scene once it is complete
public class FadeInOutEx : MonoBehaviour
{
    public float fadeSpeed = 1f;
    public bool fadeOnStart = true;
    public bool sceneChange = false;
    public string scene;
    public Texture2D fadeOutTexture;
    public bool m_bComplete = false;

    private float _alpha = 0f;
    private int _direction = 0;

    void Start()
    {
        if (fadeOnStart)
        {
            _alpha = 1f;
            _direction = -1;
        }
    }

    public void fadeOut()
    {
        m_bComplete = false;
        _direction = 1;
    }

    void Update()
    {
        if (_direction == 0)
            return;
        _alpha = Mathf.Clamp01(_alpha + _direction * fadeSpeed * Time.deltaTime);
        if (_alpha > 0f && _alpha < 1f)
            return;
        _direction = 0;
        m_bComplete = true;
    }
}
