/*
 * Lays out the children of this transform as a table of variable-size cells. It measures each
 * child's widget bounds, places the cells by column count and direction, then shifts the whole
 * block so the chosen pivot sits at the origin. Layout runs on request: the reposition setters
 * raise a flag and enable the component, and LateUpdate does one pass and disables it again.
 * Positions are applied at once or tweened, and children can pop in from the side one after
 * another. After layout the parent panel's scroll view can be constrained, reset or restricted,
 * and onReposition fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script that can be used to auto-position a list of widgets as children to this object.
/// </summary>

[AddComponentMenu("NGUI/Interaction/TableCreature")]
public class UITableCreature : UIWidgetContainer {
    /// <summary>
    /// When true, inactive children are left out of the layout and out of each child's bounds
    /// measurement.
    /// </summary>
    public bool hideInactive = true;
    /// <summary>
    /// Cells per row; zero or less puts every child in one row.
    /// </summary>
    public int columns;

    public Direction direction;
    public Sorting sorting;

    /// <summary>
    /// When false, every child's y is forced to 0 and the vertical pivot shift is skipped, so only
    /// x is laid out.
    /// </summary>
    public bool ySetting = true;

    /// <summary>
    /// Children listed here get y 0 and no vertical pivot shift, even while ySetting is on.
    /// </summary>
    [SerializeField] List<Transform> ignore_ySet = new List<Transform>();


    /// <summary>
    /// Which point of the finished table lands on this transform's origin; applied after all cells
    /// are placed.
    /// </summary>
    public UIWidget.Pivot pivot;
    /// <summary>
    /// Its pivot offset aligns each cell within its column width and row height.
    /// </summary>
    public UIWidget.Pivot cellAlignment;

    [SerializeField] UITableCreature _upateTable;

    public bool keepWithinPanel;

    public bool scrollViewResetPosition;

    /// <summary>
    /// 设置 scrollView 可以滚动的范围
    /// </summary>
    public bool scrollViewRestriction;

    public OnReposition onReposition;

    /// <summary>
    /// Padding around the items.
    /// </summary>

    public Vector2 padding = Vector2.zero;

    public bool StartReposition = true;

    /// <summary>
    /// Whether the change is going to be tweened (animated) or not.
    /// </summary>

    public bool tweenMove = false;
    /// <summary>
    /// Seconds for each child's move tween and for MoveY's lift.
    /// </summary>
    public float tweenMoveTime = 0.2f;
    /// <summary>
    /// Children start beside the table and tween in 0.4 s apart; onReposition then waits for the
    /// last tween.
    /// </summary>
    public bool popIn = false;

    [HideInInspector]
    public bool popInEnd = false;

    public PopInDirection popInDirection = PopInDirection.Right;

    /// <summary>
    /// Used only when sorting is Custom; if it is unset, the virtual Sort is used instead.
    /// </summary>
    public Comparison<Transform> onCustomSort;

    protected UIPanel mPanel;

    protected bool mInitDone = false;

    protected bool mReposition = false;
    protected bool mRepositionNotScrollView = false;

    public Action onComplete = null;
    public Action onStart = null;



    /// <summary>
    /// Whether the children will be repositioned using tweening.
    /// </summary>

    public bool repositionNow {
        // Assigning false does nothing; true requests a tweened layout on the next LateUpdate.
        set {
            if (value) {
                mReposition = true;
                enabled = true;
                tweenMove = true;
            }
        }
    }

    public bool repositionRightNow {
        // Same request as repositionNow, but positions are applied instantly.
        set {
            if (value) {
                mReposition = true;
                enabled = true;
                tweenMove = false;
            }
        }
    }

    public bool repositionNowNotScrollView {
        set {
            if (value) {

                // Left unset while a full reposition is pending, because that pass already does
                // the layout and LateUpdate would otherwise lay out twice in one frame.
                if (!mReposition) {
                    mRepositionNotScrollView = true;
                }
                enabled = true;
            }
        }
    }

    public void SetOnComplete(Action onComplete) {
        this.onComplete = onComplete;
    }

    /// <summary>
    /// Returns children list, respecting sorting options
    /// </summary>

    public List<Transform> GetChildList() {
        Transform t = transform;

        List<Transform> list = new List<Transform>();

        for (int i = 0; i < t.childCount; ++i) {
            Transform child = t.GetChild(i);
            // With hideInactive off, every child is kept; with it on, null or inactive children
            // are dropped.
            if (!hideInactive || (child && NGUITools.GetActive(child.gameObject))) {
                list.Add(child);
            }
        }

        if (sorting != Sorting.None) {
            // Custom falls through this chain to onCustomSort, or to Sort when no comparison is
            // set.
            if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
            else if (sorting == Sorting.Horizontal) list.Sort(UIGrid.SortHorizontal);
            else if (sorting == Sorting.Vertical) list.Sort(UIGrid.SortVertical);
            else if (onCustomSort != null) list.Sort(onCustomSort);
            else Sort(list);
        }
        return list;
    }

    /// <summary>
    /// Override this function if you want custom sorting for your items.
    /// </summary>

    protected virtual void Sort(List<Transform> list) {
        list.Sort(UIGrid.SortByName);
    }

    /// <summary>
    /// Position all child objects.
    /// </summary>
    protected virtual void Start() {
        Init();
        // Lays out once immediately, then leaves mReposition raised with the component disabled,
        // so the next time something enables it LateUpdate lays out again.
        Reposition();
        mRepositionNotScrollView = false;
        mReposition = true;
        enabled = false;
    }

    /// <summary>
    /// Cache some values fist.
    /// </summary>

    protected virtual void Init() {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    /// <summary>
    /// Reposition the contents if requested, then disable until the next request.
    /// </summary>

    protected virtual void LateUpdate() {
        if (mReposition) {
            Reposition();
        }

        if (mRepositionNotScrollView) {
            RepositionNotScrollView();
        }

        // Disabling after one pass stops LateUpdate from running every frame until a setter
        // re-enables it.
        enabled = false;
    }

    /// <summary>
    /// Reposition the contents in the editor when values change.
    /// </summary>
    void OnValidate() {
        // Editor-only live preview while inspector values change outside play mode.
        if (!Application.isPlaying && NGUITools.GetActive(this)) {
            Reposition();
        }
    }


    /// <summary>
    /// Recalculate the position of all elements within the table.
    /// </summary>

    protected void RepositionVariableSize(List<Transform> children) {
        float x = 0f, y = 0f;

        // First index is the row, second the position in the row. Example: columns 3 with 7
        // children gives cols = 7/3+1 = 3 and rows = 3; columns 0 gives cols 1 and rows equal to
        // the child count.
        int cols = columns > 0 ? children.Count / columns + 1 : 1;
        int rows = columns > 0 ? columns : children.Count;

        Bounds[,] bounds = new Bounds[cols, rows];
        Bounds[] boundsRow = new Bounds[rows];
        Bounds[] boundsCol = new Bounds[cols];

        int cellIndex = 0, rowIndex = 0;

        for (int i = 0, imax = children.Count; i < imax; ++i) {
            Transform t = children[i];
            // Bounds are scaled by the child's localScale so cell sizes match the parent's space.
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !hideInactive);
            Vector3 scale = t.localScale;
            b.min = Vector3.Scale(b.min, scale);
            b.max = Vector3.Scale(b.max, scale);
            bounds[rowIndex, cellIndex] = b;
            // boundsRow gathers every cell at the same position in its row, giving that column's
            // extent; boundsCol gathers one row, giving its height.
            boundsRow[cellIndex].Encapsulate(b);
            boundsCol[rowIndex].Encapsulate(b);

            // Example with columns 3: child 4 lands at rowIndex 1, cellIndex 1.
            if (++cellIndex >= columns && columns > 0) {
                cellIndex = 0;
                rowIndex++;
            }
        }

        // Reset the index
        cellIndex = 0;
        rowIndex = 0;

        Vector2 pivotOffset = NGUIMath.GetPivotOffset(cellAlignment);
        var childPositionList = new List<Vector3>();
        var childPositionList2 = new List<Vector3>();
        for (int i = 0, imax = children.Count; i < imax; ++i) {
            Transform t = children[i];
            Bounds b = bounds[rowIndex, cellIndex];
            Bounds br = boundsRow[cellIndex];
            Bounds bc = boundsCol[rowIndex];
            Vector3 pos = t.localPosition;
            // Puts the child's left bounds edge at x; the Lerp then moves it within the column
            // width by cellAlignment, nothing for offset 0 and the full width difference for
            // offset 1.
            pos.x = x + (b.extents.x - b.center.x);
            pos.x -= Mathf.Lerp(0f, b.max.x - b.min.x - br.max.x + br.min.x, pivotOffset.x) - padding.x;

            float offset;
            if (direction == Direction.Down || direction == Direction.RightDown || direction == Direction.LeftDown) {
                // Downward directions put the cell's top edge at -y, then shift it within the row
                // height by the vertical alignment.
                pos.y = -y - (b.extents.y + b.center.y);
                offset = Mathf.Lerp(b.max.y - b.min.y - bc.max.y + bc.min.y, 0f, pivotOffset.y) - padding.y;

                if (direction == Direction.LeftDown) {
                    pos.y += offset;
                    // Left directions mirror x, so cells advance toward negative x.
                    pos.x = -x - (b.extents.x + b.center.x);
                    pos.x -= b.min.x - br.min.x + padding.x;
                }
                else {
                    pos.y += offset;
                    pos.x += b.min.x - br.min.x + padding.x;
                }
            }

            else if (direction == Direction.Up || direction == Direction.RightUp || direction == Direction.LeftUp) {
                pos.x = x + (b.extents.x - b.center.x);
                pos.y = (y + (b.extents.y - b.center.y));
                // Upward cells are centred in the row height: a 20-high cell in a 60-high row
                // gives offset (20-60)*0.5 - padding.y = -20 - padding.y.
                offset = ((b.max.y - b.min.y) - (bc.max.y - bc.min.y)) * 0.5f - padding.y;

                if (direction == Direction.LeftUp) {
                    pos.y -= offset;
                    pos.x = -x - (b.extents.x + b.center.x);
                    pos.x -= b.min.x - br.min.x + padding.x;
                }
                else {
                    pos.y += offset;
                    pos.x += b.min.x - br.min.x + padding.x;

                }
            }

            // Advance by the column's full width plus padding on both sides.
            x += br.size.x + padding.x * 2f;

            if (!ySetting) pos.y = 0f;
            if (ignore_ySet.Contains(t)) pos.y = 0f;


            Vector3 cB = t.localPosition;
            // Tween start point: the current position, or with popIn, one row width to the left
            // (Right) or right (Left) at the target height.
            if (popIn) {
                if (popInDirection == PopInDirection.Right) {
                    cB.x = -bc.size.x;
                    cB.y = pos.y;
                }
                else {
                    cB.x = bc.size.x;
                    cB.y = pos.y;
                }
            }



            childPositionList.Add(cB);
            childPositionList2.Add(pos);

            // The target is written now so the bounds measured for the pivot shift below reflect
            // the finished layout; the tween path moves the child back to its start.
            t.localPosition = pos;

            if (++cellIndex >= columns && columns > 0) {
                cellIndex = 0;
                rowIndex++;
                x = 0f;

                // With popIn, rows from the sixth on reuse the fifth row's y; MoveY lifts the
                // earlier children when a child with index 5 or more starts its tween.
                if (!popIn || rowIndex < 5) {
                    y += bc.size.y + padding.y * 2f;
                }
            }
        }

        pivotOffset = NGUIMath.GetPivotOffset(pivot);
        {
            var uiPanelBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
            // Pivot shift from the table's new bounds: x offset 0 leaves x alone, 1 moves left by
            // the full width; y offset 1 leaves y alone, 0 raises by the full height. Width 300
            // with x offset 0.5 shifts 150 left.
            float myPivotOffset_x = Mathf.Lerp(0f, uiPanelBounds.size.x, pivotOffset.x);
            float myPivotOffset_y = Mathf.Lerp(-uiPanelBounds.size.y, 0f, pivotOffset.y);
            Transform mTrans = transform;

            for (int i = 0; i < children.Count; i++) {
                // Copy of i so each closure keeps its own index.
                var index = i;
                Transform child = children[i];
                if (tweenMove && Application.isPlaying) {
                    child.localPosition = childPositionList[i];
                    Vector3 newPos = childPositionList2[i];
                    newPos.x -= myPivotOffset_x;
                    if (ySetting && !ignore_ySet.Contains(child)) newPos.y -= myPivotOffset_y;

                    var pos = TweenPosition.Begin(child.gameObject, tweenMoveTime, newPos);
                    pos.method = UITweener.Method.EaseOut;
                    pos.ResetToBeginning();

                    if (popIn) {
                        pos.delay = i * 0.4f;
                        pos.onComplete = () => {
                            // Only the last child's tween raises popInEnd and calls onReposition,
                            // because Reposition skips that call while tweening.
                            if (index == children.Count - 1 && onReposition != null) {
                                popInEnd = true;
                                onReposition();
                            }
                        };
                    }
                    else {
                        // Without popIn, every child's tween gets onComplete, so it fires once per
                        // child.
                        pos.onComplete = onComplete;
                    }
                 
                    pos.PlayForward();
                    if (popIn) {
                        // Hooked after PlayForward and cleared inside, so the lift runs once per
                        // tween.
                        pos.onStart = () => {
                            if (index >= 5) {
                                MoveY(children, index);
                            }

                            pos.onStart = null;
                        };
                    }
                }
                else {
                    // Instant path: the child already sits at its target, so only the pivot shift
                    // is applied.
                    Vector3 childPos = child.localPosition;
                    childPos.x -= myPivotOffset_x;
                    if (ySetting && !ignore_ySet.Contains(child)) childPos.y -= myPivotOffset_y;
                    child.localPosition = childPos;
                }
            }
        }
    }

    /// <summary>
    /// 每个物体往上推
    /// </summary>
    public void MoveY(List<Transform> children, int max) {
        // Tweens children 0 to max-1 up 140 units with LeanTween over tweenMoveTime; does nothing
        // unless tweening in play mode.
        for (int i = 0; i < max; i++) {
            Transform child = children[i];
            if (tweenMove && Application.isPlaying) {
                var goal = child.localPosition;
                goal.y += 140;
                LTDescr moveChildY = LeanTween.moveLocalY(child.gameObject, goal.y, tweenMoveTime);
            }
        }
    }

    /// <summary>
    /// Returns only the vertical pivot shift RepositionVariableSize would apply, with x 0, and zero
    /// for a TopLeft pivot; the cellAlignment offset read first is overwritten.
    /// </summary>
    public Vector2 GetPivotPos() {
        Vector2 pos = new Vector2();

        Vector2 pivotOffset = NGUIMath.GetPivotOffset(cellAlignment);

        if (pivot != UIWidget.Pivot.TopLeft) {
            pivotOffset = NGUIMath.GetPivotOffset(pivot);

            float myPivotOffset_x, myPivotOffset_y;
            var uiPanelBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
            myPivotOffset_x = Mathf.Lerp(0f, uiPanelBounds.size.x, pivotOffset.x);
            myPivotOffset_y = Mathf.Lerp(-uiPanelBounds.size.y, 0f, pivotOffset.y);

            pos.y = myPivotOffset_y;
        }
        return pos;
    }


    /// <summary>
    /// Recalculate the position of all elements within the table using bounds.
    /// </summary>

    [ContextMenu("Execute")]
    public virtual void Reposition() {
        // Lazy Init in play mode so mPanel is found even when this runs before Start.
        if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this)) {
            Init();
        }

        mReposition = false;
        Transform myTrans = transform;
        List<Transform> children = GetChildList();
        if (children.Count > 0) {
            RepositionVariableSize(children);
        }
        else {
            // No tweens will run, so pop-in counts as finished.
            popInEnd = true;
        }


        if (keepWithinPanel && mPanel != null) {
            // Moves this transform back inside the panel, then refreshes the scrollbars for the
            // new content.
            mPanel.ConstrainTargetToBounds(myTrans, true);
            var sv = mPanel.GetComponent<UIScrollView>();
            if (sv != null) sv.UpdateScrollbars(true);
        }

        if (scrollViewResetPosition && mPanel != null) {
            var sv = mPanel.GetComponent<UIScrollView>();
            if (sv != null) sv.ResetPosition();
        }
        if (scrollViewRestriction && mPanel != null) {
            var sv = mPanel.GetComponent<UIScrollView>();
            if (sv != null) sv.restriction(null);
        }

        // While tweening, onReposition is left to the pop-in completion handler.
        if (onReposition != null && !tweenMove) {
            onReposition();
        }
    }

    /// <summary>
    /// Same pass as Reposition, but never resets the scroll view position and leaves popInEnd alone
    /// when there are no children.
    /// </summary>
    public virtual void RepositionNotScrollView() {
        if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this)) {
            Init();
        }

        mReposition = false;
        Transform myTrans = transform;
        List<Transform> children = GetChildList();
        if (children.Count > 0) {
            RepositionVariableSize(children);
        }

        if (keepWithinPanel && mPanel != null) {
            mPanel.ConstrainTargetToBounds(myTrans, true);
            var sv = mPanel.GetComponent<UIScrollView>();
            if (sv != null) sv.UpdateScrollbars(true);
        }


        if (scrollViewRestriction && mPanel != null) {
            var sv = mPanel.GetComponent<UIScrollView>();
            if (sv != null) sv.restriction(null);
        }

        if (onReposition != null && !tweenMove) {
            onReposition();
        }
    }

    public enum Direction {
        Down,
        Up,
        RightDown,
        RightUp,
        LeftDown,
        LeftUp,
    }

    public enum PopInDirection {
        Right,
        Left,
    }

    public delegate void OnReposition();

    public enum Sorting {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom
    }

    private LTDescr lt;
}
