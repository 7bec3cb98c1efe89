/*
 * Holds a persistent singleton emoji database. It is created on first access by instantiating a
 * Resources prefab. Awake indexes the serialized emoji list by unicode and shortCode, and category
 * lists are built lazily and cached. Image requests run as coroutines that take an EmojiImage or
 * NGUIEmojiImage from a pool or clone a template, bind the matching Emoji, and hand it to a
 * callback a couple of frames later.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EmojiDB : MonoBehaviour
{
    static EmojiDB instance;
    static bool initializing;
    public static readonly int DefaultEmojiImageSize = 34;
    [SerializeField]
    public EmojiImage emojiImage;

    [SerializeField]
    public NGUIEmojiImage emojiImage2;


    [SerializeField]
    public List<Emoji> emojis;

    [SerializeField]
    public bool emojiNativeSize = false;

    List<EmojiImage> emotionsCache = new List<EmojiImage>();

    List<NGUIEmojiImage> ngui_emotionsCache = new List<NGUIEmojiImage>();

    Dictionary<Category, List<Emoji>> emojisCategoryMap = new Dictionary<Category, List<Emoji>>();

    public Dictionary<string, Emoji> emojiUnicodeMap = new Dictionary<string, Emoji>();

    public Dictionary<string, Emoji> emojiShortCodeMap = new Dictionary<string, Emoji>();

    /// <summary>
    /// The getter calls Init when no instance exists. The instance itself is assigned in the
    /// spawned object's Awake, not here.
    /// </summary>
    public static EmojiDB Instance
    {
        get
        {
            if (instance == null)
            {
                Init();
            }
            return instance;
        }

        set
        {
            instance = value;
        }
    }

    /// <summary>
    /// initializing is set here and never cleared in this class, so Init loads and instantiates the
    /// prefab at most once per run.
    /// </summary>
    public static void Init()
    {
        if (instance == null && !initializing)
        {
            initializing = true;
            LoadAsset("Prefabs/EmojisDB", (ob) =>
            {
                if (ob)
                {
                    // Instantiating the prefab runs its EmojiDB Awake, which registers the
                    // singleton and builds the maps.
                    UnityEngine.Object.Instantiate(ob);
                }
            });
        }
    }

    /// <summary>
    /// Resources.Load is synchronous, so the callback runs before LoadAsset returns. It receives
    /// null when nothing is found at the path.
    /// </summary>
    static void LoadAsset(string path, System.Action<UnityEngine.Object> onLoaded = null)
    {
        UnityEngine.Object prefab = null;
        prefab = Resources.Load(path, typeof(GameObject));
        if (onLoaded != null)
        {
            onLoaded(prefab);
        }
    }

    void Awake()
    {
        if (Instance != null)
        {
            GameObject.DestroyImmediate(Instance.gameObject);
        }
        Instance = this;
        InitDB();
        // Keeps the database alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// The first entry per unicode wins, and later entries with the same unicode are skipped. Null
    /// entries are ignored.
    /// </summary>
    void InitDB()
    {
        foreach (Emoji item in emojis)
        {
            if (item != null && !emojiUnicodeMap.ContainsKey(item.unicode))
            {
                emojiUnicodeMap.Add(item.unicode, item);
                emojiShortCodeMap.Add(item.shortCode, item);
            }
        }
    }

    public bool IsEmoji(string unicode)
    {
        return emojiUnicodeMap.ContainsKey(unicode);
    }

    public Emoji GetEmoji(string unicode)
    {
        if (emojiUnicodeMap.ContainsKey(unicode))
        {
            return emojiUnicodeMap[unicode];
        }
        return null;
    }

    /// <summary>
    /// All returns the serialized list itself. Any other category is filtered once and cached, so
    /// later edits to emojis do not reach categories already requested.
    /// </summary>
    public List<Emoji> GetEmojis(Category category = Category.All)
    {
        List<Emoji> list = null;
        if (Category.All == category)
        {
            list = emojis;
        }
        else if (!emojisCategoryMap.TryGetValue(category, out list))
        {
            list = new List<Emoji>();
            foreach (Emoji item in emojis)
            {
                if (item != null && category.Equals(item.category))
                {
                    list.Add(item);
                }
            }
            emojisCategoryMap.Add(category, list);
        }
        return list;
    }

    /// <summary>
    /// The two overloads differ only in callback type, which selects the matching IGetImage.
    /// </summary>
    public void GetEmojiImage(string unicode, Action<EmojiImage> callback)
    {
        StartCoroutine(IGetImage(unicode, callback));
    }

    public void GetEmojiImage2(string unicode, Action<NGUIEmojiImage> callback)
    {
        StartCoroutine(IGetImage(unicode, callback));
    }

    /// <summary>
    /// Waits one frame, takes the oldest pooled image or clones the template, then yields once more
    /// before binding. An unknown unicode leaves the image's emoji unchanged. Setting a known emoji
    /// activates the object and starts its animation.
    /// </summary>
    public IEnumerator IGetImage(string unicode, Action<EmojiImage> callback)
    {
        EmojiImage ob = null;
        yield return null;
        if (emotionsCache.Count > 0)
        {
            ob = emotionsCache[0];
            emotionsCache.RemoveAt(0);
        }
        if (ob == null)
        {
            ob = GameObject.Instantiate<EmojiImage>(emojiImage);
        }
        yield return ob;
		Emoji emoji = GetEmoji(unicode);
        if (emoji != null)
        {
            ob.emoji = emoji;
        }
        ob.name = ob.name.Replace("(Clone)", string.Empty);
        callback(ob);
    }

    /// <summary>
    /// Same flow with the NGUI pool and template, except the object is deactivated before the
    /// callback.
    /// </summary>
    public IEnumerator IGetImage(string unicode, Action<NGUIEmojiImage> callback)
    {
        NGUIEmojiImage ob = null;
        yield return null;
        if (ngui_emotionsCache.Count > 0)
        {
            ob = ngui_emotionsCache[0];
            ngui_emotionsCache.RemoveAt(0);
        }
        if (ob == null)
        {
            ob = GameObject.Instantiate<NGUIEmojiImage>(emojiImage2);
        }
        yield return ob;
        Emoji emoji = GetEmoji(unicode);
        if (emoji != null)
        {
            ob.emoji = emoji;
        }
        ob.name = ob.name.Replace("(Clone)", string.Empty);
        ob.gameObject.SetActive(false);
        callback(ob);
    }

    /// <summary>
    /// Null and already-pooled images are ignored, so each image sits in the pool at most once.
    /// </summary>
    public void Recycle(EmojiImage ei)
    {
        if (ei == null || emotionsCache.Contains(ei))
        {
            return;
        }
        emotionsCache.Add(ei);
    }
}
