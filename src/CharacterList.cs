/*
 * Drives a snapping carousel of character cells. Initialize builds cells from overrideCells for
 * the requested data values and hooks drag events. _Update scales and shifts each cell by how
 * close the container is to putting that cell at the selection target, and releasing a drag snaps
 * to the nearest cell through ScrollToIndex. Both layouts measure closeness the same way: the gap
 * between the current container position and the one that would put the cell at the target. The
 * layout group arranges cells only for the first frames after Initialize, after which this script
 * moves them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cell type bound to an int data value; it adds nothing to UICell.
/// </summary>
public class CharacterCell : UICell<CharacterCell, int>
{
 
}
public class CharacterList : UIList<CharacterCell, int>
{
    public LayoutGroup layoutGroup;
    /// <summary>
    /// Prebuilt cells indexed by data value: overrideCells[v] is used only when v appears in the
    /// data passed to Initialize.
    /// </summary>
    public List<CharacterCell> overrideCells = new List<CharacterCell>();

    /// <summary>
    /// Largest sideways x shift, reached by a cell at zero distance in vertical mode.
    /// </summary>
    public float selectedTargetXOffset = 50;
    /// <summary>
    /// Scale reached at zero distance; it blends toward restingScale as distance grows.
    /// </summary>
    public float selectedTargetScale = 1.25f;
    /// <summary>
    /// Distance beyond which a cell stays at resting scale and position; inside it the effect
    /// weight is (1 - d/falloff)^2.
    /// </summary>
    public float selectedTargetEffectFalloff = 200;

    public RectTransform selectedTarget;
    /// <summary>
    /// Offset of the target along the scroll axis; horizontal mode also uses it as the largest lift
    /// in y.
    /// </summary>
    public float selectedTargetYOffset;

    /// <summary>
    /// Cross-axis position a cell returns to outside the falloff: x in vertical mode, y in
    /// horizontal.
    /// </summary>
    public float restingXPos;
    public float restingYPos;

    public float restingScale = 0.8f;

    /// <summary>
    /// Counts _Update calls since Initialize; the layout group is turned off once it passes 10.
    /// </summary>
    private int _layoutGroupFrameCount;

    /// <summary>
    /// Backing delegate for onDragEnd; it is handed to ScrollToIndex as the completion callback
    /// after a drag snap.
    /// </summary>
    private Action apl;
    public event Action onDragEnd
    {
        add
        {
            this.apl = (Action)Delegate.Combine(this.apl, value);
        }
        remove
        {
            this.apl = (Action)Delegate.Remove(this.apl, value);
        }
    }

    public void Initialize(List<int> data)
    {
       
        // Re-enables the layout group and restarts its frame count so cells are arranged again
        // before _Update takes over positioning.
        layoutGroup.enabled = true;
        _layoutGroupFrameCount = 0;

        scrollRect.onBeginDrag += _ScrollList_OnDragStart;
        scrollRect.onEndDrag += _ScrollList_OnDragComplete;

        _cells.Clear();
        if (layoutType == UIListLayoutType.Vertical)
        {
            // Vertical mode: cells take the scroll rect's width and the container pivots at its
            // top centre; horizontal mode mirrors this with height and a left-middle pivot.
            cellSize.x = scrollRect.GetComponent<RectTransform>().GetWidth();
            container.SetPivot(new Vector2(0.5f, 1));
            scrollRect.horizontal = false;
            scrollRect.vertical = true;
        }
        else if (layoutType == UIListLayoutType.Horizontal)
        {
            cellSize.y = scrollRect.GetComponent<RectTransform>().GetHeight();
            container.SetPivot(new Vector2(0, 0.5f));
            scrollRect.horizontal = true;
            scrollRect.vertical = false;
        }

        Datas = data;
        scrollRect.onEndDrag += (_ScrollRect_OnEndDrag);
        // A cell is taken for each index i whose value appears in data, in overrideCells order;
        // duplicates in data add no extra cell.
        for (int i = 0; i < overrideCells.Count; i++)
        {
            if (Datas.Contains(i))
            {
                _cells.Add(overrideCells[i]);
            }
        }
        // Cells are paired with Datas by position. For data {0, 2} and three override cells,
        // _cells holds overrideCells[0] and overrideCells[2], which get data 0 and 2 with
        // CellIndex and DataIndex 0 and 1.
        for (int i = 0; i < _cells.Count; i++)
        {
            _cells[i].CellIndex = i;
            _cells[i].DataIndex = i;
            _cells[i].Initialize(this, Datas[i]);
        }
        _UpdateList();
        _UpdateAll();
        Initialized = true;
    }

    /// <summary>
    /// Each frame weights every cell by distance. With resting scale 0.8, selected scale 1.25 and
    /// falloff 200, a distance of 100 gives weight (1 - 0.5)^2 = 0.25, scale 0.9125 and a shift of
    /// 12.5 out of 50.
    /// </summary>
    protected override void _Update()
    {
        base._Update();
        for (int i = 0; i < _cells.Count; i++)
        {
            if (layoutType == UIListLayoutType.Vertical)
            {
                float distToCell = 0;
                var cellPosInList = _cells[i].RectTransform.anchoredPosition.y;
                // Container y at which this cell would sit at the target; the distance is measured
                // from the current container y.
                var targetPos = new Vector2(container.anchoredPosition.x, (-cellPosInList) - selectedTargetYOffset);
                distToCell = Mathf.Abs(targetPos.y - container.anchoredPosition.y);
                if (distToCell < selectedTargetEffectFalloff)
                {
                    var targetScale = Mathf.Lerp(restingScale, selectedTargetScale, Mathf.Pow(1 - (distToCell / selectedTargetEffectFalloff), 2));
                    _cells[i].RectTransform.localScale = new Vector3(targetScale, targetScale, targetScale);
                    _cells[i].RectTransform.anchoredPosition = new Vector2(restingXPos + Mathf.Lerp(0, selectedTargetXOffset, Mathf.Pow(1 - (distToCell / selectedTargetEffectFalloff), 2)), _cells[i].RectTransform.anchoredPosition.y);
                }
                else
                {
                    // At or beyond the falloff the cell snaps back to resting scale and cross
                    // position.
                    _cells[i].RectTransform.localScale = new Vector3(restingScale, restingScale, restingScale);
                    _cells[i].RectTransform.anchoredPosition = new Vector2(restingXPos, _cells[i].RectTransform.anchoredPosition.y);
                }
            }
            else if (layoutType == UIListLayoutType.Horizontal)
            {
                var cellPosInList = _cells[i].RectTransform.anchoredPosition.x;
                var targetPos = new Vector2((-cellPosInList) - selectedTargetYOffset, container.anchoredPosition.y);
                float distToCell = Mathf.Abs(targetPos.x - container.anchoredPosition.x);
                if (distToCell < selectedTargetEffectFalloff)
                {
                    var targetScale = Mathf.Lerp(restingScale, selectedTargetScale, Mathf.Pow(1 - (distToCell / selectedTargetEffectFalloff), 2));
                    _cells[i].RectTransform.localScale = new Vector3(targetScale, targetScale, targetScale);
                    // Horizontal mode lifts the cell in y, up to selectedTargetYOffset at zero
                    // distance.
                    _cells[i].RectTransform.anchoredPosition = new Vector2(_cells[i].RectTransform.anchoredPosition.x, restingYPos + Mathf.Lerp(0, selectedTargetYOffset, Mathf.Pow(1 - (distToCell / selectedTargetEffectFalloff), 2)));
                }
                else
                {
                    _cells[i].RectTransform.localScale = new Vector3(restingScale, restingScale, restingScale);
                    _cells[i].RectTransform.anchoredPosition = new Vector2(_cells[i].RectTransform.anchoredPosition.x, restingYPos);
                }
            }
        }

        // After the 11th call the layout group is disabled, so from then on only the position
        // writes above move the cells.
        _layoutGroupFrameCount++;
        if (_layoutGroupFrameCount > 10)
        {
            layoutGroup.enabled = false;
        }
    }

    protected override void _OnDestroy()
    {
        base._OnDestroy();
        // Detaches the end-drag snap handler added in Initialize.
        scrollRect.onEndDrag -= _ScrollRect_OnEndDrag;
    }

    /// <summary>
    /// On drag release, finds the cell whose target container position is nearest the current one,
    /// with the first cell winning ties. It records that cell as SelectedIndex and animates to it
    /// over 0.5 s, passing the onDragEnd subscribers as the completion callback.
    /// </summary>
    private void _ScrollRect_OnEndDrag()
    {
        if (layoutType == UIListLayoutType.Vertical)
        {
            CharacterCell closest = null;
            var minDist = float.PositiveInfinity;
            for (int i = 0; i < _cells.Count; i++)
            {
                float distToCell = 0;
                var cellPosInList = _cells[i].RectTransform.anchoredPosition.y;
                var targetPos = new Vector2(container.anchoredPosition.x, (-cellPosInList) - selectedTargetYOffset);
                distToCell = Mathf.Abs(targetPos.y - container.anchoredPosition.y);
                if (distToCell < minDist)
                {
                    minDist = distToCell;
                    closest = _cells[i];
                    this.SelectedIndex = i;
                }
            }

            ScrollToIndex(closest.DataIndex, true, 0.5f, apl);
        }
        else if (layoutType == UIListLayoutType.Horizontal)
        {
            CharacterCell closest = null;
            var minDist = float.PositiveInfinity;
            for (int i = 0; i < _cells.Count; i++)
            {
                var cellPosInList = _cells[i].RectTransform.anchoredPosition.x;
                var targetPos = new Vector2((-cellPosInList) - selectedTargetYOffset, container.anchoredPosition.y);
                float distToCell = Mathf.Abs(targetPos.x - container.anchoredPosition.x);
                if (distToCell < minDist)
                {
                    minDist = distToCell;
                    closest = _cells[i];
                    this.SelectedIndex = i;
                }
            }

            ScrollToIndex(closest.DataIndex, true, 0.5f, apl);
        }

    }

    /// <summary>
    /// Moves the container so the given cell sits at the target. Animated moves stop any running
    /// iTween on this object and ease from the current position with easeOutExpo. Immediate moves
    /// set the position, invoke the callback at once and then clear it.
    /// </summary>
    public void ScrollToIndex(int index, bool animate = false, float time = 0.5f, Action onShowIndexComplete = null)
    {
        this.onShowIndexComplete = onShowIndexComplete;
        SelectedIndex = index;
        if (animate)
        {
            iTween.Stop(gameObject);

            Vector2 targetPos = new Vector2();
            if (layoutType == UIListLayoutType.Vertical)
            {
                // index is used as a position in _cells.
                var cellPosInList = _cells[index].RectTransform.anchoredPosition.y;
                targetPos = new Vector2(container.anchoredPosition.x, (-cellPosInList) - selectedTargetYOffset);
            }
            else if (layoutType == UIListLayoutType.Horizontal)
            {
                var cellPosInList = _cells[index].RectTransform.anchoredPosition.x;
                targetPos = new Vector2((-cellPosInList) - selectedTargetYOffset, container.anchoredPosition.y);
            }

            var hash = new Hashtable();
            hash.Add("time", time);
            hash.Add("from", container.anchoredPosition);
            hash.Add("to", targetPos);
            hash.Add("easetype", iTween.EaseType.easeOutExpo);
            // iTween calls these handlers by name on this gameObject, so their method names must
            // match these strings.
            hash.Add("onstarttarget", gameObject);
            hash.Add("onstart", "_ContainerTween_OnTweenStart");
            hash.Add("onupdatetarget", gameObject);
            hash.Add("onupdate", "_ContainerTween_OnTweenUpdate");
            hash.Add("oncompletetarget", gameObject);
            hash.Add("oncomplete", "_ContainerTween_OnTweenComplete");
            iTween.ValueTo(gameObject, hash);
        }
        else
        {
            if (layoutType == UIListLayoutType.Vertical)
            {
                // The immediate vertical move uses a fixed stride without selectedTargetYOffset;
                // index 3 with cell height 100 and spacing 10 gives y = 330.
                container.anchoredPosition = new Vector2(0, index * (cellSize.y + cellSpacing.y));
            }
            else if (layoutType == UIListLayoutType.Horizontal)
            {
                // The horizontal stride is negated and offset: index 3, width 200 and spacing 10
                // give x = -630 - selectedTargetYOffset.
                container.anchoredPosition = new Vector2(-(index * (cellSize.x + cellSpacing.x)) - selectedTargetYOffset, 0);
            }
            if (this.onShowIndexComplete != null)
                this.onShowIndexComplete();
            this.onShowIndexComplete = null;
        }

    }
}
