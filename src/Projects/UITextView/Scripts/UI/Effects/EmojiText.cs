/*
 * Turns source text into a UI Text whose emoji characters appear as separate EmojiImage objects
 * laid over the text. Setting SourceText runs ParseEmoji, which swaps each emoji known to EmojiDB
 * for a full-width space placeholder. It records the placeholder's character index in emDic with
 * an EmojiPostion that loads the image. When the Text rebuilds its mesh, ModifyVertices copies the
 * four vertices of each placeholder quad, and UpdateEI then parents the images to this transform
 * at the quad's position.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 支持Emoji的文本框
/// 使用{}括写Emoji资源名称
/// </summary>
[AddComponentMenu("UI/Effects/EmojiText")]
[RequireComponent(typeof(Text))]
public class EmojiText : BaseMeshEffect
{
    [TextArea(3, 10)]
    public string sourceText;//原始文本
    public System.Action finishCallback;

    /// <summary>
    /// Keyed by the index of the placeholder character in the final text string; ModifyVertices
    /// reads key times four as the placeholder's first vertex.
    /// </summary>
    private Dictionary<int, EmojiPostion> emDic;//Emoji坐标，位置，大小
    private Text text;
    /// <summary>
    /// Set once UpdateEI has placed the images; while true, ModifyVertices and UpdateEI return at
    /// once. Only Clear resets it.
    /// </summary>
    private bool emojiInit = false;//Emoji是否初始化

    /// <summary>
    /// Mirrored into every EmojiPostion through the IsPlaying setter.
    /// </summary>
    private bool isPlaying = true;

    private void Awake()
    {
        // Created here, so SourceText must not be assigned before Awake has run.
        emDic = new Dictionary<int, EmojiPostion>();
        text = GetComponent<Text>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Clear();
    }

    /// <summary>
    /// 清理
    /// </summary>
    private void Clear()
    {
        // Resetting emojiInit lets the next mesh rebuild place the new emoji images.
        emojiInit = false;
        sourceText = string.Empty;
        finishCallback = null;
        ClearEmoji();
    }

    /// <summary>
    /// 清理Emoji
    /// </summary>
    private void ClearEmoji()
    {
        // Destroys the EmojiImage game objects under the Text, then each EmojiPostion destroys its
        // own component, and the dictionary is emptied last.
        var ds = text.rectTransform.GetComponentsInChildren<EmojiImage>();
        if (ds != null)
        {
            foreach (var e in ds)
            {
                if (e != null)
                {
                    Object.Destroy(e.gameObject);
                }
            }
        }
        foreach (var ep in emDic.Values)
        {
            if (ep != null)
            {
                ep.Destroy();
            }
        }
        emDic.Clear();
    }
    #region Emoji处理

    /// <summary>
    /// 初始化EmojiText
    /// </summary>
    private void InitEmojiText()
    {
        if (EmojiDB.Instance == null)
        {
            return;
        }
        // The Text component shows the parsed string with placeholders, not sourceText itself.
        text.text = ParseEmoji(sourceText, (unicode, sb) => { AddEmoji(unicode, sb); });
    }

    private bool AddEmoji(string unicode, StringBuilder sb)
    {
        if (string.IsNullOrEmpty(unicode))
        {
            return false;
        }

        EmojiPostion ep = null;
        // The placeholder goes at the current end of sb, so its index is sb.Length plus the length
        // of any size tag in front of it; with sb.Length 5 and a nine-character tag such as
        // "<size=40>", the key is 14.
        var i = sb.Length;
        var builder = new StringBuilder();
        if (EmojiDB.Instance.emojiNativeSize)//如果是原生大小，需要给emoji设置一个大小
        {
            builder.Append("<size=").Append(EmojiDB.DefaultEmojiImageSize).Append(">");
            i += builder.Length;
        }
        // An existing entry at the same index is reused, and setting symbol reloads its image.
        if (emDic.TryGetValue(i, out ep))
        {
            ep.symbol = unicode;
        }
        else
        {
            // With native size the placeholder is sized by the tag; otherwise the slot uses the
            // font size and LoadImage stretches the image to that square.
            ep = new EmojiPostion(unicode, EmojiDB.Instance.emojiNativeSize ? EmojiDB.DefaultEmojiImageSize : text.fontSize);
            emDic.Add(i, ep);
        }
        if (EmojiDB.Instance.emojiNativeSize)
        {
            // The full-width space reserves a square gap in the text that the image is laid over.
            sb.Append(builder).Append("　").Append("</size>");
        }
        else
        {
            sb.Append("　");
        }
        return true;
    }

    /// <summary>
    /// Matches single characters and surrogate pairs in several Unicode symbol ranges, plus keycap
    /// sequences; EmojiDB.IsEmoji decides which matches get an image.
    /// </summary>
    public static Regex RegexEmoji = new Regex(
        "\\uD83C[\\uDD00-\\uDDFF]\\uD83C[\\uDD00-\\uDDFF]|[\\u0023-\\u21FF]\\u20E3|\\uD83C[\\uDC00-\\uDFFF]|\\uD83D[\\uDC00-\\uDEFF]|\\uDBBA[\\uDC20-\\uDFFF]|[\\u203C-\\u2049]|[\\u2100-\\u214F]|[\\u2190-\\u21FF]|[\\u2300-\\u23FF]|[\\u2460-\\u24FF]|[\\u25A0-\\u25FF]|[\\u2600-\\u26FF]|[\\u2B00-\\u2BFF]|[\\u2700-\\u27BF]|[\\u2900-\\u297F]|[\\u3000-\\u303F]|[\\u3200-\\u32FF]|\\uDBB8[\\uDD9F-\\uDFFF]|[\\u00A9-\\u00AE]");

    /// <summary>
    /// 过滤Emoji，并将需要进行特殊处理的Emoji吧调用回调函数处理
    /// </summary>
    /// <param name="value"></param>
    /// <param name="emojiCallBack"></param>
    /// <returns></returns>
    public static string ParseEmoji(string value, System.Action<string, StringBuilder> emojiCallBack)
    {
        if (string.IsNullOrEmpty(value)) return string.Empty;
        StringBuilder result = new StringBuilder();
        MatchCollection mc = RegexEmoji.Matches(value);
        if (mc.Count > 0)
        {
            string symbol;
            int start = 0;
            int end = 0;
            var otherValue = value;
            // Matches are walked in order while otherValue holds the text not yet processed; each
            // match is searched from the start of that remainder.
            foreach (Match m in mc)
            {
                symbol = m.Value;
                start = otherValue.IndexOf(symbol);
                end = start + symbol.Length;
                //过滤掉很多不是emoji文字
                if (start > -1)
                {
                    // Text before the match is copied, but the matched symbol never is, so a match
                    // that is not a known emoji, or any match when the callback is null, is
                    // dropped. For example "ab😀c" with a known emoji becomes "ab", the
                    // placeholder, then "c".
                    string st = otherValue.Substring(0, start);
                    result.Append(st);
                    if (emojiCallBack != null
                        && EmojiDB.Instance.IsEmoji(symbol))
                    {
                        emojiCallBack(symbol, result);
                    }
                    otherValue = otherValue.Substring(end);
                }
            }
            // Whatever follows the last match is kept unchanged.
            result.Append(otherValue);
        }
        else
        {
            result.Append(value);
        }
        return result.ToString();
    }

    /// <summary>
    /// 是否正在播放
    /// </summary>
    public bool IsPlaying
    {
        get { return isPlaying; }
        set
        {
            // An unchanged value returns early without touching the images.
            if (isPlaying == value) return;
            isPlaying = value;
            foreach (var ep in emDic.Values)
            {
                if (ep != null)
                {
                    ep.IsPlaying = value;
                }
            }
        }
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void StopPlaying()
    {
        IsPlaying = false;
    }

    /// <summary>
    /// 播放
    /// </summary>
    public void Play()
    {
        IsPlaying = true;
    }

    /// <summary>
    /// 设置Emoji动画帧数
    /// </summary>
    /// <param name="symbol"> emoji的unicode</param>
    /// <param name="frame"> 动画帧数  </param>
    public void SetEmojiImageFrame(string symbol, int frame)
    {
        foreach (var ep in emDic.Values)
        {
            // Only entries with this exact symbol change; a frame of 0 or less is stored but not
            // applied by UpdateParent.
            if (ep != null && ep.symbol.Equals(symbol))
            {
                ep.frame = frame;
            }
        }
    }

    /// <summary>
    /// 源文本
    /// </summary>
    public string SourceText
    {
        get { return sourceText; }
        set
        {
            // An empty value clears images only when there was text before.
            if (string.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(sourceText))
                {
                    return;
                }
                sourceText = string.Empty;
                ClearEmoji();
            }
            else
            {
                // The same text is a no-op, so the images are not rebuilt.
                if (sourceText == value) return;
                Clear();
                sourceText = value;
                InitEmojiText();
                //上文本后会进行一次重绘，这里刷新一下，否则效果看不到.
                if (graphic != null)
                {
                    // Marking the vertices dirty forces a new mesh pass, which calls ModifyMesh
                    // and so places the images for the new text.
                    this.graphic.SetVerticesDirty();
                }
            }
        }
    }

    /// <summary>
    /// 精确定位
    /// </summary>
    /// <param name="vh"></param>
    public override void ModifyMesh(VertexHelper vh)
    {
        // The vertices are only read to find emoji positions; the mesh in vh is left unchanged.
        var verts = new List<UIVertex>();

        for (int i = 0; i < vh.currentVertCount; i++)
        {
            UIVertex vert = new UIVertex();
            vh.PopulateUIVertex(ref vert, i);
            verts.Add(vert);
        }

        ModifyVertices(verts);
    }

    /// <summary>
    /// 修改顶点
    /// </summary>
    /// <param name="verts"></param>
    public void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive() || emojiInit)
        {
            return;
        }
        Text mp = GetComponent<Text>();
        if (mp == null || string.IsNullOrEmpty(mp.text))
        {
            return;
        }
        EmojiPostion ep = null;
        foreach (var i in emDic.Keys)
        {
            // Keys whose quad lies at or beyond the vertex count get no verts and are skipped by
            // UpdateEI.
            if (i >= 0 && i * 4 < verts.Count)
            {
                if (emDic.TryGetValue(i, out ep))
                {
                    // Each character is a quad of four vertices; these four are used later to
                    // centre the image.
                    ep.verts = new[] { verts[i * 4], verts[i * 4 + 1], verts[i * 4 + 2], verts[i * 4 + 3] };
                }
            }
        }
        // Placement waits for UpdateEI to run on a later frame.
        StartCoroutine(UpdateEI());
    }

    /// <summary>
    /// 开启协同，设置好父节点和锚点，要不然会有问题
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator UpdateEI()
    {
        if (emojiInit)
        {
            yield break;
        }

        // Parenting happens on the frame after the mesh pass, not during it.
        yield return null;
        try
        {
            foreach (var ep in emDic.Values)
            {
                if (ep == null || ep.verts == null)
                {
                    continue;
                }
                // Setting parent triggers UpdateParent, which moves the image under this transform
                // at its computed position; entries without verts get no parent.
                ep.parent = (RectTransform)this.transform;
            }
        }
        catch (System.Exception)
        {
        }
        // Set even if parenting threw, since the catch swallows every exception; later mesh passes
        // then skip placement.
        emojiInit = true;
    }
    #endregion
    private class EmojiPostion
    {
        private int size;
        private string _symbol;
        private EmojiImage _ei;
        private RectTransform _parent;
        /// <summary>
        /// -1 means no frame was chosen, so UpdateParent leaves the animation alone.
        /// </summary>
        private int _frame = -1;
        public UIVertex[] verts;
        public EmojiPostion(string _symbol, int size)
        {
            // Assigning through the property starts loading the image right away.
            symbol = _symbol;
            this.size = size;
        }

        /// <summary>
        /// 是否正在播放
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                return (_ei != null && _ei.IsPlaying);
            }
            set
            {
                if (_ei != null)
                {
                    _ei.IsPlaying = value;
                }
            }
        }
        //Emoji资源名
        public string symbol
        {
            get { return _symbol; }
            set
            {
                _symbol = value;
                LoadImage();
            }
        }

        /// <summary>
        /// 加载Emoji图标
        /// </summary>
        private void LoadImage()
        {
            // The image arrives through a callback; if it comes after the parent is set,
            // UpdateParent places it then.
            EmojiDB.Instance.GetEmojiImage(_symbol, (e) =>
            {
                if (_ei != null)
                {
                    // The previous EmojiImage component is destroyed before the new one takes its
                    // place.
                    UnityEngine.Object.DestroyImmediate(_ei);
                }
                _ei = e;
                if (e != null && !EmojiDB.Instance.emojiNativeSize)
                {
                    e.rectTransform.sizeDelta = new Vector2(size, size);
                }
                UpdateParent();
            });
        }

        /// <summary>
        /// 动画帧，emoji动画播放到哪一帧
        /// </summary>
        public int frame
        {
            get { return _frame; }
            set
            {
                _frame = value;
                UpdateParent();
            }
        }
        public RectTransform parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                UpdateParent();
            }
        }
        public EmojiImage ei
        {
            get { return _ei; }
        }

        /// <summary>
        /// 更新一下
        /// </summary>
        private void UpdateParent()
        {
            // Frames are applied only when above zero.
            if (_ei && _frame > 0)
            {
                _ei.GotoAndStop(_frame);
            }
            if (_ei && _parent)
            {
                //Emoji父节点是Text，这样才不会被遮挡
                _ei.rectTransform.SetParent(_parent, false);
                _ei.rectTransform.anchoredPosition = anchoredPosition;
            }
        }
        /// <summary>
        /// anchoredPosition
        /// </summary>
        private Vector2 anchoredPosition
        {
            get
            {
                // X is the middle of verts 0 and 1 and Y the middle of verts 0 and 3; with x
                // values 10 and 30 the centre X is 20.
                var axisX = (verts[0].position.x + verts[1].position.x) / 2.0f;
                // A quad with no width shifts the image right by half its own width.
                if (verts[0].position.x == verts[1].position.x)
                {
                    axisX += _ei.rectTransform.rect.width / 2.0f;
                }
                var axisY = (verts[0].position.y + verts[3].position.y) / 2.0f;
                if (verts[0].position.y == verts[3].position.y)
                {
                    // A quad with no height shifts it up by half its height less a quarter of
                    // size, in integer division (size 30 gives 7).
                    axisY += _ei.rectTransform.rect.height / 2.0f - size / 4;
                }
                return new Vector2(axisX, axisY);
            }
        }
        /// <summary>
        /// Destroys only the EmojiImage component; ClearEmoji removes the game objects.
        /// </summary>
        public void Destroy()
        {
            if (_ei)
            {
                Object.Destroy(_ei);
            }
        }
    }
    public delegate void EmojiText2InitCallback();

}
