/*
 * Runs the chat window. It turns the inspector test data and the player's own input into ChatMsg
 * objects and adds each one as a row from a fixed-size pool. It also toggles an emoji picker whose
 * buttons append unicode text to the input field. Start waits until EmojiDB exists before
 * replaying history, because showing rows and emojis both depend on it. The picker reuses one
 * EmojiImage per slot across categories and hides slots it does not need.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatRoomUI : MonoBehaviour
{
    public static ChatRoomUI Instance;

    public UserData[] testChatData;

    public RectTransform chatRectPrefab;

    public RectTransform chatRoomPanel;

    public RectTransform allEmojiPanel;

    public RectTransform emojisPanel;

    public RectTransform chatRoomUI;

    public int maxChatCount;

    List<RectTransform> chatRectList = new List<RectTransform>();

    public InputField input;

    public Button emoticionBtn;

    public Button sendBtn;

    public Scrollbar scrollbar;

    UserData myData = new UserData();//test

    Category curCategory = Category.People;

    List<EmojiImage> emojisCache = new List<EmojiImage>();

    /// <summary>
    /// DestroyImmediate runs the old instance's OnDestroy at once, which clears Instance, so the
    /// next assignment leaves only this component as the singleton.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            GameObject.DestroyImmediate(Instance.gameObject);
        }
        Instance = this;
        input.onEndEdit.AddListener(OnEndEdit);

    }

    // Use this for initialization
    IEnumerator Start()
    {
        sendBtn.onClick.AddListener(SendBtnClicker);
        emoticionBtn.onClick.AddListener(EmoticionBtnClicker);
        chatRectPrefab.gameObject.SetActive(false);
        allEmojiPanel.gameObject.SetActive(false);
        // Reading EmojiDB.Instance also triggers its lazy Init, so this loop both starts loading
        // and waits for it.
        while (EmojiDB.Instance == null)
        {
            yield return null;
        }
        StartCoroutine(InitHistoryChat());
    }

    void OnDestroy()
    {
        Instance = null;
    }

    IEnumerator InitHistoryChat()
    {
        // Adds one history message per fixed update instead of all in one frame. Null entries are
        // skipped without waiting.
        foreach (UserData item in testChatData)
        {
            if (item != null)
            {
                ChatMsg msg = new ChatMsg();
                msg.Content = item.chatContent;
                msg.UseName = item.useName;
                msg.Uid = item.uid;
                msg.CountryUnicode = item.countryUnicode;
                OnChatMsg(msg);
                yield return new WaitForFixedUpdate();
            }
        }
    }
    /// <summary>
    /// Clears the field and closes the emoji panel after each send. Empty text is dropped later by
    /// OnChatMsg.
    /// </summary>
    void SendBtnClicker()
    {
        SendChatMsg(input.text);
        input.text = string.Empty;
        ShowAllEmoji(false);
    }

    void SendChatMsg(string content)
    {
        ChatMsg msg = new ChatMsg();
        msg.Content = content;
        msg.UseName = MyData.useName;
        msg.Uid = MyData.uid;
        msg.CountryUnicode = MyData.countryUnicode;
        OnChatMsg(msg);
    }

    public string Unicode(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        char[] charbuffers = str.ToCharArray();
        byte[] buffer;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < charbuffers.Length; i++)
        {
            buffer = System.Text.Encoding.Unicode.GetBytes(charbuffers[i].ToString());
            sb.Append(string.Format("\\u{0:X2}{1:X2}", buffer[1], buffer[0]));
        }
        return sb.ToString();
    }

    public void OnChatMsg(ChatMsg msg)
    {
        if (string.IsNullOrEmpty(msg.Content))
        {
            return;
        }

        RectTransform rt = null;
        // Once the pool holds maxChatCount rows, the oldest row is recycled. With a limit of 50,
        // the 51st message reuses row 0. Detaching it and parenting it again later moves it to the
        // end of chatRoomPanel's children.
        if (chatRectList.Count >= maxChatCount)
        {
            rt = chatRectList[0];
            chatRectList.RemoveAt(0);
            rt.SetParent(null, false);
        }

        if (rt == null)
        {
            rt = GameObject.Instantiate<RectTransform>(chatRectPrefab);
        }

        if (rt != null)
        {
            rt.gameObject.SetActive(true);
            ChatMsgPanel cp = rt.GetComponentInChildren<ChatMsgPanel>();
            if (cp != null)
            {
                cp.ChatMsg = msg;
                // A row without a ChatMsgPanel is still activated and tracked, but it is never
                // parented under chatRoomPanel.
                rt.SetParent(chatRoomPanel, false);
            }
            chatRectList.Add(rt);
        }
        // The scrollbar is set now and again 0.5 s later through ScrollToEnd, so the position
        // holds after the layout has had time to grow with the new row.
        scrollbar.value = 0f;
        Invoke("ScrollToEnd", 0.5f);
    }

    void ScrollToEnd()
    {
        scrollbar.value = 0f;
    }


    void EmoticionBtnClicker()
    {
        ShowAllEmoji(!allEmojiPanel.gameObject.activeSelf);
    }

    /// <summary>
    /// Opening the picker lifts the chat UI by 235 units to make room for it, and it refreshes the
    /// picker with the last chosen category.
    /// </summary>
    void ShowAllEmoji(bool active)
    {
        chatRoomUI.anchoredPosition = new Vector2(chatRoomUI.anchoredPosition.x, (active ? 235 : 0));
        allEmojiPanel.gameObject.SetActive(active);
        if (active)
        {
            ShowEmojis(curCategory);
        }
    }

    public void OnClickCategoryButton(string c)
    {
        // Enum.Parse matches the exact Category name and throws on an unknown string.
        Category cate = (Category)System.Enum.Parse(typeof(Category), c);
        ShowEmojis(cate);
    }
    /// <summary>
    /// Slots reuse EmojiImages by index. Existing cache entries just get a new emoji. Missing ones
    /// are requested from EmojiDB, which adds them to emojisCache in a later frame. Extra slots get
    /// emoji = null, which hides them: with 20 emojis and 30 cached images, 20 are reassigned and
    /// 10 are hidden.
    /// </summary>
    void ShowEmojis(Category category)
    {
        curCategory = category;
        if (EmojiDB.Instance != null)
        {
            List<Emoji> lists = EmojiDB.Instance.GetEmojis(category);
            if (lists == null)
            {
                return;
            }
            int emojiCount = 0;
            foreach (Emoji item in lists)
            {
                if (item != null)
                {
                    if (emojisCache.Count > emojiCount && emojisCache[emojiCount] != null)
                    {
                        emojisCache[emojiCount].emoji = item;
                    }
                    else
                    {
                        EmojiDB.Instance.GetEmojiImage(item.unicode, (ei) =>
                        {
                            if (ei)
                            {
                                ei.name = ei.name.Replace("(Clone)", string.Empty);
                                ei.rectTransform.SetParent(emojisPanel, false);
                                ei.AddClickListener(OnClickEmojiImage);
                                emojisCache.Add(ei);
                            }
                        });
                    }
                    emojiCount++;
                }
            }
            int count = emojisCache.Count;
            for (int index = emojiCount; index < count; index++)
            {
                if (emojisCache[index] != null)
                {
                    emojisCache[index].emoji = null;
                }
            }
        }
    }

    void OnClickEmojiImage(EmojiImage ei)
    {
        if (ei != null && ei.emoji != null)
        {
            input.text += ei.emoji.unicode;
        }
    }

    /// <summary>
    /// Any end of editing sends, including losing focus. Empty text is ignored by OnChatMsg.
    /// </summary>
    void OnEndEdit(string value)
    {
        SendBtnClicker();
    }

    /// <summary>
    /// New UserData defaults to uid 10000, so test entries with uid 10000 are shown as "me".
    /// </summary>
    public UserData MyData
    {
        get
        {
            return myData;
        }
    }
}
