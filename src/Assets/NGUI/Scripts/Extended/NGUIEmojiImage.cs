/*
 * Plays a frame animation on the sibling UI2DSprite from a list of sprites, and reports left
 * clicks to registered listeners. Assigning emoji copies its sprite list, which picks a start
 * frame and sets IsPlaying; that setter either shows a lone sprite or restarts the single
 * PlayerAnimate coroutine, which steps CurFrame on a fixed delay. CurFrame wraps past the end of
 * the list back to 0, GotoAndStop halts on a chosen frame, and OnEnable restarts playback after
 * the object was hidden.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

[AddComponentMenu("UI/Effects/EmojiImage"), ExecuteInEditMode, RequireComponent(typeof(UI2DSprite))]
[Serializable]
public class NGUIEmojiImage : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// One 1x1 texture, created on first use and shared by every instance, returned by mainTexture
    /// when the sprite has none.
    /// </summary>
    private static Texture2D alphaTexture;
    /// <summary>
    /// Index into sprites, read and written through CurFrame so it wraps into range.
    /// </summary>
    private int curFrame;
    /// <summary>
    /// PlayerAnimate waits 1 / framesPerSecond seconds per frame, so 10 gives 0.1 s and a larger
    /// value steps faster.
    /// </summary>
    [Tooltip("Sprite's playSpeed, more large more slowly")]
    public float framesPerSecond = 10f;
    //if true, Emoji will play automatically
    public bool autoPlay = true;
    /// <summary>
    /// When false, LoadSprites starts at a random index so that several images do not step in
    /// lockstep; when true the current index is kept.
    /// </summary>
    [Tooltip("if synchroPlay is true, sprite will play at first frame, or it will play at random frame")]
    public bool synchroPlay = false;

    /// <summary>
    /// Starts true so that the first OnEnable after sprites are set begins playback.
    /// </summary>
    private bool isPlaying = true;
    //当前正在使用的UI2D Sprite对象
    private UI2DSprite image;
    //设置sprite，设置之后自动开始播放
    private List<Sprite> _sprites;
    private Emoji _emoji;
    //点击后的回调
    private List<Action<NGUIEmojiImage>> OnClickEvent = new List<Action<NGUIEmojiImage>>();
    //正在运行的播放协程
    private Coroutine animateRoutine;

    public Emoji emoji
    {
        get
        {
            return _emoji;
        }
        // A non-null emoji hands over its sprite list, which starts playback; null hides the
        // object, and showing it again goes through OnEnable.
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

    private void Awake()
    {
        image = GetComponent<UI2DSprite>();
    }

    //载入图片列表
    private void LoadSprites()
    {
        // With four sprites, Random.Range(0, 4) picks 0 to 3, so every frame is a possible start.
        if (sprites != null && sprites.Count > 0 && !synchroPlay)
        {
            CurFrame = UnityEngine.Random.Range(0, sprites.Count);
        }

        this.IsPlaying = true;
    }

    //开启OnEnable
    private void OnEnable()
    {
        // Unity stops coroutines when the object is disabled, so this reassignment starts a fresh
        // one after re-enabling.
        if (this.IsPlaying)
        {
            IsPlaying = true;

        }
    }


    /// <summary>
    /// 添加点击监听事件
    /// </summary>
    /// <param name="act"></param>
    public void AddClickListener(Action<NGUIEmojiImage> act)
    {
        if (act != null)
        {
            // Delegates compare by target and method, so adding the same handler twice leaves one
            // entry.
            if (!OnClickEvent.Contains(act))
            {
                OnClickEvent.Add(act);
            }
        }
    }
    /// <summary>
    /// 移除点击监听事件
    /// </summary>
    /// <param name="act"></param>
    public void RemoveClickListener(Action<NGUIEmojiImage> act)
    {
        if (act != null)
        {
            if (OnClickEvent.Contains(act))
            {
                OnClickEvent.Remove(act);
            }
        }
    }

    private void Press()
    {
        // Clicks are ignored while the sprite component is hidden or disabled.
        if (!image.isActiveAndEnabled)
            return;
        foreach (Action<NGUIEmojiImage> act in OnClickEvent)
        {
            if (act != null)
            {
                act(this);
            }
        }
    }

    //启动IEnumerator播放动画
    IEnumerator PlayerAnimate()
    {
        // The condition is checked again after each wait, so setting IsPlaying or autoPlay to
        // false ends the loop without drawing another frame.
        while (autoPlay && IsPlaying)
        {
            // Steps before drawing: with three sprites and CurFrame 2, the setter clamps 3 and
            // wraps it to 0.
            CurFrame++;
            image.sprite2D = sprites[CurFrame];
            yield return new WaitForSeconds(1 / framesPerSecond);
        }
    }

    //---------------------外部属性和方法---------------------

    //当前帧
    public int CurFrame
    {
        get
        {
            // Pulls a stale index back into [0, Count], for example after the sprite list was
            // swapped for a shorter one.
            if (curFrame < 0 || curFrame > sprites.Count)
            {
                curFrame = Mathf.Clamp(curFrame, 0, sprites.Count);
            }
            return curFrame;
        }
        set
        {
            // With three sprites, 5 clamps to 3 and wraps to 0, and -2 clamps to 0.
            curFrame = Mathf.Clamp(value, 0, sprites.Count);
            if (curFrame >= sprites.Count)
            {
                curFrame = 0;
            }
        }
    }

    //是否在播放
    public bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
        set
        {
            isPlaying = value;
            // False only stores the flag and leaves the current sprite shown; true needs sprites
            // and the image found in Awake.
            if (isPlaying && sprites != null)
            {
                if (sprites.Count == 1)
                {
                    //sprite list only has 1 element,so we just show it
                    image.sprite2D = sprites[0];
                }
                else if (sprites.Count > 1)
                {
                    // The previous coroutine is stopped first so only one loop steps the frames.
                    if (animateRoutine != null)
                    {
                        StopCoroutine(animateRoutine);
                    }
                    animateRoutine = StartCoroutine(PlayerAnimate());
                }
            }
        }
    }

    //停在某一帧上
    public void GotoAndStop(int frame)
    {
        // Out-of-range frames are ignored and playback state stays as it was.
        if (frame >= 0 && frame < sprites.Count)
        {
            IsPlaying = false;
            image.sprite2D = sprites[frame];
        }
    }

    public Transform rectTransform
    {
        get
        {
            return image.transform;
        }
    }

    public Texture mainTexture
    {
        get
        {
            // Falls back to the shared texture so callers always get a texture.
            return image.mainTexture == null ? AlphaTexture : image.mainTexture;
        }
    }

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


    #region 【停止播放动画】

    void OnDestroy()
    {
        // Makes the animation loop condition fail.
        IsPlaying = false;
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        // Only the left button reaches the listeners.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            Press();
        }
    }
    #endregion
}
