/*
 * Shows text with animated emoji on a UILabel. Setting SourceText clears old images, then
 * ParseEmoji copies the text and AddEmoji swaps each recognized emoji for a full-width space
 * placeholder, keyed in emDic by how many visible characters come before it. After the label
 * builds its mesh, ModifyVertices2 copies that character's four vertices into the entry, and the
 * UpdateEI coroutine sets each entry's parent to this transform. The entry then places its
 * NGUIEmojiImage, fetched from EmojiDB, over the placeholder and shows it. Once emojiInit is set,
 * mesh callbacks do nothing until Clear resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 表情文本EmojiText，兼容UILabel
/// </summary>
[AddComponentMenu("NGUI/UI/NGUI EmojiText")]
[RequireComponent(typeof(UILabel))]
public class NGUIEmojiText : BaseMeshEffect
{
    /// <summary>
    /// Matches are only candidates; ParseEmoji replaces a match only when EmojiDB.IsEmoji also
    /// accepts it.
    /// </summary>
    public static Regex RegexEmoji = new Regex(@"\uD83C[\uDD00-\uDDFF]\uD83C[\uDD00-\uDDFF]|[\u0023-\u21FF]\u20E3|\uD83C[\uDC00-\uDFFF]|\uD83D[\uDC00-\uDEFF]|\uDBBA[\uDC20-\uDFFF]|[\u203C-\u2049]|[\u2100-\u214F]|[\u2190-\u21FF]|[\u2300-\u23FF]|[\u2460-\u24FF]|[\u25A0-\u25FF]|[\u2600-\u26FF]|[\u2B00-\u2BFF]|[\u2700-\u27BF]|[\u2900-\u297F]|[\u3000-\u303F]|[\u3200-\u32FF]|\uDBB8[\uDD9F-\uDFFF]|[\u00A9-\u00AE]");

    [TextArea(3, 10)]
    public string sourceText;

    public delegate void EmojiText2InitCallback();

    public System.Action finishCallback;

    /// <summary>
    /// Key is the placeholder's count of visible characters, which selects its quad in the label
    /// mesh; value holds the symbol, image and captured vertices.
    /// </summary>
    private Dictionary<int, EmojiPostion> emDic;

    private Text text2;
    //UILabel
    private UILabel text;
    //Prefab Init
    private bool emojiInit = false;

    /// <summary>
    /// Only changes are forwarded to the entries; the IsPlaying setter returns early when the value
    /// is unchanged.
    /// </summary>
    private bool isPlaying = true;

    private void Awake()
    {
        emDic = new Dictionary<int, EmojiPostion>();
        text = GetComponent<UILabel>();
        // Assignment replaces any handler already set, so this component becomes the label's only
        // post-fill listener.
        text.onPostFill = ModifyVertices2;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Clear();
    }

    void Clear()
    {
        emojiInit = false;
        sourceText = string.Empty;
        finishCallback = null;
        //结束协程播放图片
        ClearEmoji();
    }

    void ClearEmoji()
    {
        #region 先释放Transform下可能没有添加到emDic里的NGUIEmojiImage对象
        // GetComponentsInChildren without includeInactive returns active children only, so hidden
        // images are not found here.
        var tempNgui = text.transform.GetComponentsInChildren<NGUIEmojiImage>();
        if (tempNgui.Length > 0)
        {
            for (int i = 0; i < tempNgui.Length; i++)
            {
                if (tempNgui[i] != null)
                {
                    GameObject.Destroy(tempNgui[i].gameObject);
                }
            }
        }
        #endregion

        if (emDic != null)
        {
            //释放Emjoi对象
            var dic = emDic.GetEnumerator();
            for (; dic.MoveNext();)
            {
                var emoji = dic.Current.Value;
                if (emoji != null)
                {
                    // Destroys each entry's image component.
                    emoji.Destroy();
                }
            }
            emDic.Clear();
        }
    }

    /// <summary>
    /// 初始化文本替换表情
    /// </summary>
    void InitEmojiText()
    {
        // Without the database the label text is left as it was.
        if (EmojiDB.Instance == null)
        {
            return;
        }
        text.text = ParseEmoji(sourceText, (string unicode, StringBuilder sb) =>
        {
            AddEmoji(unicode, sb);
        });
    }
    /// <summary>
    /// 添加一个Emjoi表情
    /// </summary>
    /// <param name="unicode"></param>
    /// <param name="sb"></param>
    /// <returns></returns>
    bool AddEmoji(string unicode, StringBuilder sb)
    {
        if (string.IsNullOrEmpty(unicode))
        {
            return false;
        }
        EmojiPostion emojiPoint = null;
        int index = sb.Length;
        int len = sb.Length;
        int curStr = 0;
        index = 0;
        // Counts what has been written so far, skipping newlines, other control characters and
        // spaces: for "Hi there" this gives 7, so the emoji uses quad 7, which is vertices 28 to
        // 31.
        for (int i = 0; i < len; i++)
        {
            curStr = sb[i];
            if (curStr == '\n')
            {
                continue;
            }
            if (curStr < 32)
            {
                continue;
            }
            if (NGUIText.IsSpace(curStr))
            {
                continue;
            }
            index++;
        }
        /*由于最终渲染后的size会进行微调处理（比如要渲染24，最终渲染在24.02），因此需要进行size包裹*/
        StringBuilder sizeName = new StringBuilder();
        // The index is shifted by the tag's length: a tag such as "<size=24>" adds 9, turning 7
        // into 16.
        if (EmojiDB.Instance.emojiNativeSize)
        {
            sizeName.Append("<size=").Append(EmojiDB.DefaultEmojiImageSize).Append(">");
            index = index + sizeName.Length;
        }
        // A second emoji at the same index reuses the entry and swaps its symbol, which reloads
        // its image.
        if (emDic.TryGetValue(index, out emojiPoint))
        {
            emojiPoint.symbol = unicode;
        }
        else
        {
            // The image is sized to the database default when native sizing is on, otherwise to
            // the label's font size.
            emojiPoint = new EmojiPostion(unicode, EmojiDB.Instance.emojiNativeSize ? EmojiDB.DefaultEmojiImageSize : text.fontSize);
            emDic.Add(index, emojiPoint);
        }
        // The placeholder keeps room in the laid-out text for the image drawn over it.
        if (EmojiDB.Instance.emojiNativeSize)
        {
            sb.Append(sizeName)
                .Append("　")
                .Append("</size>");
        }
        else
        {
            sb.Append("　");
        }
        return true;
    }

    /// <summary>
    /// 解析字符串 找出表情符号
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string ParseEmoji(string value, Action<string, StringBuilder> emojiCallBack)
    {
        // Null or empty input returns an empty string without running the regex.
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();

        MatchCollection mcs = RegexEmoji.Matches(value);//正则表达式匹配
        if (mcs.Count > 0)
        {
            string capUni;
            int index = 0;
            int indexEnd = 0;
            string curStr = value;
            string otherStr;
            foreach (Match mc in mcs)
            {
                capUni = mc.Value;
                // Searches only the text not yet copied, so matches are found in order.
                index = curStr.IndexOf(capUni);
                indexEnd = index + capUni.Length;

                if (index > -1)
                {
                    otherStr = curStr.Substring(0, index);
                    sb.Append(otherStr);

                    // For "ab" + emoji + "cd": "ab" is copied, the callback appends the
                    // placeholder, and "cd" is left to be appended after the loop.
                    if (emojiCallBack != null && EmojiDB.Instance.IsEmoji(capUni))
                    {
                        emojiCallBack(capUni, sb);
                    }
                    else
                    {
                        // A rejected match stays at the front of the remaining text, so it is
                        // copied through unchanged with the text that follows it.
                        indexEnd -= capUni.Length;
                    }
                    curStr = curStr.Substring(indexEnd);
                }
            }
            sb.Append(curStr);
        }
        else
        {
            sb.Append(value);
        }
        return sb.ToString();
    }
    /*停止播放图片*/
    public bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
        set
        {
            // Every entry forwards the flag to its image once it has one.
            if (isPlaying == value)
            {
                return;
            }
            isPlaying = value;
            var itor = emDic.Values.GetEnumerator();
            for (; itor.MoveNext();)
            {
                if (itor.Current != null)
                {
                    itor.Current.IsPlaying = value;
                }
            }
        }
    }

    public void StopPlaying()
    {
        IsPlaying = false;
    }
    public void Play()
    {
        IsPlaying = true;
    }

    /*设置emojiImageFrame*/
    public void SetEmojiImageFrame(string symbol, int frame)
    {
        var itor = emDic.Values.GetEnumerator();
        for (; itor.MoveNext();)
        {
            if (itor.Current != null)
            {
                // Every entry with this symbol takes the frame; UpdateParent applies it only when
                // it is above 0.
                if (itor.Current.symbol.Equals(symbol))
                {
                    itor.Current.frame = frame;
                }
            }
        }
    }

    //设置/获取Text
    public string SourceText
    {
        get
        {
            return sourceText;
        }
        set
        {
            // Clearing empties the images and the label but does not reset emojiInit or
            // finishCallback.
            if (string.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(sourceText))
                {
                    return;
                }
                sourceText = string.Empty;
                ClearEmoji();
                text.text = string.Empty;
                return;
            }
            else
            {
                if (sourceText == value)
                {
                    return;
                }
            }
            // Clear resets emojiInit so that the next mesh fill captures positions for the new
            // emoji.
            Clear();
            sourceText = value;
            InitEmojiText();
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    public void ModifyVertices2(UIWidget widget, int bufferOffset
        , List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        // emojiInit is set by UpdateEI, so vertices are captured once per text.
        if (!IsActive() || emojiInit)
        {
            return;
        }
        var text = GetComponent<UILabel>();

        if (text == null || string.IsNullOrEmpty(text.text))
        {
            return;
        }

        EmojiPostion emoji = null;
        var itor = emDic.Keys.GetEnumerator();
        for (; itor.MoveNext();)
        {
            var index = itor.Current;
            // Each character is a four-vertex quad, so index 7 reads vertices 28 to 31; indices
            // beyond the mesh are skipped and those entries get no vertices.
            if (index < 0 || index * 4 >= verts.Count)
            {
                continue;
            }
            if (emDic.TryGetValue(index, out emoji))
            {
                // 　初始化emoji坐标
                emoji.verts2 = new Vector3[]{
					verts [index * 4] ,verts [index * 4 + 1],verts [index * 4 + 2] ,verts [index * 4 + 3]
				};
            }
        }
        // Parenting is deferred to the coroutine, which waits a frame.
        StartCoroutine(UpdateEI());
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        // Copies the uGUI vertex stream into a list for ModifyVertices.
        List<UIVertex> verts = new List<UIVertex>();
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            UIVertex v = new UIVertex();
            vh.PopulateUIVertex(ref v, i);
            verts.Add(v);
        }
        ModifyVertices(verts);
    }
    /// <summary>
    /// 初始化完成
    /// </summary>
    /// <param name="verts"></param>
    public void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive() || emojiInit)
        {

            return;
        }
        var text = GetComponent<UILabel>();

        if (text == null || string.IsNullOrEmpty(text.text))
        {
            return;
        }

        EmojiPostion emoji = null;
        var itor = emDic.Keys.GetEnumerator();
        for (; itor.MoveNext();)
        {
            var index = itor.Current;
            if (index < 0 || index * 4 >= verts.Count)
            {
                continue;
            }
            // This path fills verts only, while anchoredPosition and the show step in UpdateParent
            // read verts2.
            if (emDic.TryGetValue(index, out emoji))
            {
                // 　初始化emoji坐标
                emoji.verts = new UIVertex[]{
					verts [index * 4] ,verts [index * 4 + 1],verts [index * 4 + 2] ,verts [index * 4 + 3]
				};
            }
        }
        StartCoroutine(UpdateEI());
    }

    /// <summary>
    /// 协程表情的文本坐标
    /// </summary>
    IEnumerator UpdateEI()
    {
        if (emojiInit)
        {
            yield break;
        }
        // Waits one frame before parenting the images.
        yield return null;
        try
        {
            // Setting parent makes each entry run UpdateParent; any exception is swallowed and
            // emojiInit is still set.
            foreach (var item in emDic.Values)
            {
                item.parent = transform;
            }
        }
        catch (Exception)
        {
        }
        emojiInit = true;
    }




    /// <summary>
    /// emoji表情的位置
    /// </summary>
    class EmojiPostion
    {
        /// <summary>
        /// Pixel size used for the image width and height and for the vertical offset.
        /// </summary>
        private int size;

        string _symbol;
        NGUIEmojiImage _ei;

        Transform _parent;
        //记录坐标的点
        //记录这四个点
        public UIVertex[] verts;

        public Vector3[] verts2 = null;

        /// <summary>
        /// -1 means no frame is forced; UpdateParent applies frames above 0 only.
        /// </summary>
        private int _frame = -1;

        public EmojiPostion(string _symbol, int size)
        {
            this.symbol = _symbol;
            this.size = size;
        }

        public bool IsPlaying
        {
            get
            {
                return _ei != null && _ei.IsPlaying;
            }
            set
            {
                if (_ei != null)
                {
                    _ei.IsPlaying = value;
                }
            }
        }

        public string symbol
        {
            get
            {
                return _symbol;
            }
            set
            {
                _symbol = value;
                LoadImage();
            }
        }

        void LoadImage()
        {
            // The database returns the image through a callback; the entry keeps whatever it was
            // given, including null.
            EmojiDB.Instance.GetEmojiImage2(_symbol, (NGUIEmojiImage e) =>
            {
                if (_ei != null)
                {
                    // Only the old image component is destroyed, before the new one is stored.
                    GameObject.DestroyImmediate(_ei);
                }
                _ei = e;
                /*大小设置为默认图片大小*/
                if (e != null && !EmojiDB.Instance.emojiNativeSize)
                {
                    // With native sizing on, the prefab's own width and height are kept.
                    e.rectTransform.GetComponent<UIWidget>().width = size;
                    e.rectTransform.GetComponent<UIWidget>().height = size;
                }
                UpdateParent();
            });
        }

        public int frame
        {
            get
            {
                return _frame;
            }
            set
            {
                _frame = value;
                UpdateParent();
            }
        }
        /// <summary>
        /// emoji的父节点
        /// </summary>
        public Transform parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
                UpdateParent();
            }
        }

        public NGUIEmojiImage ei
        {
            get
            {
                return _ei;
            }
        }

        private void UpdateParent()
        {
            if (_ei && _frame > 0)
            {
                _ei.GotoAndStop(_frame);
            }
            if (_ei && _parent)
            {
                _ei.rectTransform.SetParent(_parent, false);
                // One depth above the label, so the image draws over the placeholder.
                _ei.rectTransform.GetComponent<UIWidget>().depth = parent.GetComponent<UIWidget>().depth + 1;
                _ei.rectTransform.localPosition = anchoredPosition;
                // The image is shown only after verts2 holds a captured quad.
                if (verts2 != null && verts2.Length == 4)
                {
                    _ei.rectTransform.gameObject.SetActive(true);
                }
            }
        }

        private Vector2 anchoredPosition
        {
            get
            {
                //计算emoji图的坐标
                float x = 0;
                float y = 0;
                if (verts2 != null && verts2.Length == 4)
                {
                    // x is the midpoint of vertices 0 and 1: 10 and 34 give 22; if both are 10,
                    // half the image width is added instead.
                    x = (verts2[0].x + verts2[1].x) / 2;
                    if (verts2[0].x == verts2[1].x)
                    {
                        x += _ei.rectTransform.GetComponent<UIWidget>().width / 2f;
                    }
                    // y is the midpoint of vertices 0 and 3; when equal, with height 24 and size
                    // 24 it becomes y + 12 - 4.5, that is y + 7.5.
                    y = (verts2[0].y + verts2[3].y) / 2;
                    if (verts2[0].y == verts2[3].y)
                    {
                        y += _ei.rectTransform.GetComponent<UIWidget>().height / 2f - size * 0.1875f;//0.1875为emojiImage与字符间的yoffset
                    }
                }
                return new Vector2(x, y);
            }
        }


        public void Destroy()
        {
            // Destroys the image component.
            if (_ei)
            {
                MonoBehaviour.Destroy(_ei);
            }
        }
    }


}
