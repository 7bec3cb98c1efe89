/*
 * A UI Image that plays an Emoji's sprite list as a frame animation and forwards left clicks to
 * registered listeners. Assigning emoji sets sprites, which picks a start frame and sets
 * IsPlaying. IsPlaying then either shows the single sprite or restarts the animation coroutine.
 * Assigning a null emoji deactivates the GameObject, which is how ChatRoomUI hides unused picker
 * slots.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[Serializable]
[AddComponentMenu("UI/Effects/EmojiImage")]
[ExecuteInEditMode]
[RequireComponent(typeof(UnityEngine.UI.Image))]
public class EmojiImage : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Sprite's playSpeed, more large more slowly
    /// </summary>
    [Tooltip("Sprite's playSpeed, more large more slowly")]
    public float framesPerSecond = 10f;
    /// <summary>
    /// If autostart, sprite will automatically play
    /// </summary>
    public bool autoPlay = true;
    /// <summary>
    /// if synchroPlay is true, sprite will play at first frame, or it will play at random frame
    /// </summary>
    [Tooltip("if synchroPlay is true, sprite will play at first frame, or it will play at random frame")]
    public bool synchroPlay = false;

    /// <summary>
    /// curFrame is an index into sprites. The CurFrame setter wraps it back to 0 when it reaches
    /// sprites.Count.
    /// </summary>
    int curFrame = 0;
    bool isPlaying = true;
    Image image;
    Coroutine playCoroutine;

    static Texture2D alphaTexture;

    /// <summary>
    /// Listeners are called in the order they were added. A duplicate delegate is ignored.
    /// </summary>
    List<Action<EmojiImage>> OnClickEvent = new List<Action<EmojiImage>>();

    List<Sprite> _sprites;

    Emoji _emoji;

    /// <summary>
    /// Setting null keeps the previous sprites but deactivates the object.
    /// </summary>
    public Emoji emoji
    {
        get
        {
            return _emoji;
        }

        set
        {
            _emoji = value;
            if (value != null)
            {
                sprites = value.sprites;
            }
            gameObject.SetActive(value != null);
        }
    }

    public List<Sprite> sprites
    {
        get
        {
            return _sprites;
        }

        private set
        {
            _sprites = value;
            LoadSprites();
        }
    }

    void Awake()
    {
        image = GetComponent<Image>();
    }

    /// <summary>
    /// When synchroPlay is off, the start frame is random, so copies of one emoji start at
    /// different frames. IsPlaying is set even for an empty list, and the setter then does nothing.
    /// </summary>
    void LoadSprites()
    {
        if (sprites != null && sprites.Count > 0)
        {
            if (!synchroPlay)
            {
                CurFrame = UnityEngine.Random.Range(0, sprites.Count);
            }
        }
        //if play dirctly, start
        IsPlaying = true;
    }

    /// <summary>
    /// Unity stops coroutines when the object is deactivated, so setting IsPlaying again restarts
    /// the animation on re-enable.
    /// </summary>
    void OnEnable()
    {
        if (IsPlaying)
        {
            IsPlaying = true;
        }
    }

    public void AddClickListener(Action<EmojiImage> act)
    {
        if (act != null && !OnClickEvent.Contains(act))
        {
            OnClickEvent.Add(act);
        }
    }

    public void RemoveClickListener(Action<EmojiImage> act)
    {
        if (act != null && OnClickEvent.Contains(act))
        {
            OnClickEvent.Remove(act);
        }
    }

    /// <summary>
    /// Clicks are ignored while the Image is inactive or disabled.
    /// </summary>
    void Press()
    {
        if (!image.IsActive())
        {
            return;
        }
        foreach (var item in OnClickEvent)
        {
            if (item != null)
            {
                item(this);
            }
        }
    }


    /// <summary>
    /// The frame advances before it is drawn. With 4 sprites, 3 becomes 4, the setter wraps it to
    /// 0, and sprite 0 is shown. At 10 frames per second, each frame stays 0.1 s.
    /// </summary>
    IEnumerator PlayerAnimate()
    {
        while (autoPlay && IsPlaying)
        {
            CurFrame++;
            image.sprite = sprites[CurFrame];
            yield return new WaitForSeconds(1f / framesPerSecond);
        }
    }

    /// <summary>
    /// Gets or sets the current frame
    /// </summary>
    /// <value>The current frame.</value>
    public int CurFrame
    {
        get
        {
            if (curFrame < 0 || curFrame > sprites.Count)
            {
                curFrame = Mathf.Clamp(curFrame, 0, sprites.Count);
            }
            return curFrame;
        }
        set
        {
            curFrame = Mathf.Clamp(value, 0, sprites.Count);
            if (curFrame >= sprites.Count)
            {
                curFrame = 0;
            }

        }
    }

    public bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
        // Setting false does not stop the coroutine directly. The loop sees it after its current
        // wait.
        set
        {
            isPlaying = value;
            if (isPlaying && sprites != null)
            {
                if (sprites.Count == 1)
                {
                    image.sprite = sprites[0];
                }
                else if (sprites.Count > 1)
                {
                    // The previous loop is stopped so only one animation coroutine runs.
                    if (playCoroutine != null)
                    {
                        StopCoroutine(playCoroutine);
                    }
                    playCoroutine = StartCoroutine(PlayerAnimate());
                }
            }
        }
    }

    /// <summary>
    /// Out-of-range frames are ignored. curFrame is left unchanged, so resuming continues from the
    /// earlier frame.
    /// </summary>
    public void GotoAndStop(int frame)
    {
        if (frame >= 0 && frame < sprites.Count)
        {
            IsPlaying = false;
            image.sprite = sprites[frame];
        }
    }

    public RectTransform rectTransform
    {
        get
        {
            return image.rectTransform;
        }
    }

    /// <summary>
    /// Falls back to the shared AlphaTexture when the Image has no texture.
    /// </summary>
    public Texture mainTexture
    {
        get
        {
            return image.mainTexture == null ? AlphaTexture : image.mainTexture;
        }
    }

    /// <summary>
    /// Created once on first use and shared by every EmojiImage.
    /// </summary>
    public static Texture2D AlphaTexture
    {
        get
        {
            if (alphaTexture == null)
            {
                alphaTexture = new Texture2D(1, 1);
                alphaTexture.SetPixel(1, 1, new Color(0, 0, 0, 0));
                alphaTexture.Apply();
            }
            return alphaTexture;
        }
    }

    void OnDestroy()
    {
        IsPlaying = false;
    }

    /// <summary>
    /// Only left-button clicks reach the listeners.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        Press();
    }
}
