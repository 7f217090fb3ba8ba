/*
 * A scrolling list of MountCell items that emphasizes the cell nearest a selection point.
 * Initialize hooks the drag events, sizes the cells to the scroll view, binds each cell to its
 * data and refreshes the list. Each _Update scales up and shifts cells within a falloff distance
 * of the container's position, and in horizontal mode rotates them too; farther cells return to
 * resting values. When a drag ends, the nearest cell is chosen and ScrollToIndex tweens the
 * container onto it, with the onDragEnd subscribers as the completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class MountList : UIList<MountCell, MountData>
{
	public float selectedTargetXOffset = 50f;

	public float selectedTargetYOffset;

	public float selectedTargetRotation = 45f;

	public float selectedTargetScale = 1.25f;

	/// <summary>
	/// Distance in container units over which the highlight fades out; cells at or beyond it keep
	/// the resting scale, position and rotation.
	/// </summary>
	public float selectedTargetEffectFalloff = 200f;

	public float restingXPos;

	public float restingYPos;

	public float restingScale = 0.8f;

	public LayoutGroup layoutGroup;

	public RectTransform selectedTarget;

	public List<MountCell> overrideCells = new List<MountCell>();

	/// <summary>
	/// Counts _Update calls since Initialize; once it exceeds ten, the layout group is disabled so
	/// the per-frame position writes in _Update persist.
	/// </summary>
	private int _layoutGroupFrameCount;

	private Action _onDragEnd;
	public event Action onDragEnd 
	{
		// Each accessor retries CompareExchange until no other thread changed the delegate between
		// the read and the write, so concurrent subscriptions are not lost.
		add {
			Action action = this._onDragEnd;
			Action action2;
			do
			{
				action2 = action;
				action = Interlocked.CompareExchange<Action>(ref this._onDragEnd, (Action)Delegate.Combine(action2, value), action);
			}
			while (action != action2);
		}
		remove {
			Action action = this._onDragEnd;
			Action action2;
			do
			{
				action2 = action;
				action = Interlocked.CompareExchange<Action>(ref this._onDragEnd, (Action)Delegate.Remove(action2, value), action);
			}
			while (action != action2);
		}
	}

	public void Initialize(List<MountData> data)
	{
		this.layoutGroup.enabled = true;
		this._layoutGroupFrameCount = 0;
		this.scrollRect.onBeginDrag += new Action(this._ScrollList_OnDragStart);
		this.scrollRect.onEndDrag += new Action(this._ScrollList_OnDragComplete);
		this._RemoveAllCells();
		// Vertical cells take the scroll view's full width, and the container pivots at
		// top-center; horizontal cells take its full height, and the container pivots at
		// left-middle.
		if (this.layoutType == UIListLayoutType.Vertical)
		{
			this.cellSize.x = this.scrollRect.GetComponent<RectTransform>().GetWidth();
			this.container.SetPivot(new Vector2(0.5f, 1f));
			this.scrollRect.horizontal = false;
			this.scrollRect.vertical = true;
		}
		else if (this.layoutType == UIListLayoutType.Horizontal)
		{
			this.cellSize.y = this.scrollRect.GetComponent<RectTransform>().GetHeight();
			this.container.SetPivot(new Vector2(0f, 0.5f));
			this.scrollRect.horizontal = true;
			this.scrollRect.vertical = false;
		}
		this.Datas = data;
		this.scrollRect.onEndDrag += new Action(this._ScrollRect_OnEndDrag);
		// Cell i is bound to data item i, so Datas must hold at least as many items as there are
		// cells.
		for (int i = 0; i < this._cells.Count; i++)
		{
			Debug.LogError("Hi");
			this._cells[i].CellIndex = i;
			this._cells[i].DataIndex = i;
			this._cells[i].Initialize(this, this.Datas[i]);
		}
		this._UpdateList();
		this._UpdateAll();
		this.Initialized = true;
	}

	protected override void _Update()
	{
		base._Update();
		for (int i = 0; i < this._cells.Count; i++)
		{
			if (this.layoutType == UIListLayoutType.Vertical)
			{
				float y = this._cells[i].RectTransform.anchoredPosition.y;
				Vector2 vector = new Vector2(this.container.anchoredPosition.x, -y - this.selectedTargetYOffset);
				// The distance between the container position that would bring this cell to the
				// selection point and the container's current position.
				float num = Mathf.Abs(vector.y - this.container.anchoredPosition.y);
				if (num < this.selectedTargetEffectFalloff)
				{
					// The weight is (1 - distance/falloff)^2. With falloff 200 and distance 100
					// the weight is 0.25, giving scale 0.8 + 0.25 × 0.45 = 0.9125 and an X shift
					// of 12.5. At distance 0 the scale is 1.25 and the shift is 50.
					float num2 = Mathf.Lerp(this.restingScale, this.selectedTargetScale, Mathf.Pow(1f - num / this.selectedTargetEffectFalloff, 2f));
					this._cells[i].RectTransform.localScale = new Vector3(num2, num2, num2);
					this._cells[i].RectTransform.anchoredPosition = new Vector2(this.restingXPos + Mathf.Lerp(0f, this.selectedTargetXOffset, Mathf.Pow(1f - num / this.selectedTargetEffectFalloff, 2f)), this._cells[i].RectTransform.anchoredPosition.y);
				}
				else
				{
					this._cells[i].RectTransform.localScale = new Vector3(this.restingScale, this.restingScale, this.restingScale);
					this._cells[i].RectTransform.anchoredPosition = new Vector2(this.restingXPos, this._cells[i].RectTransform.anchoredPosition.y);
				}
			}
			else if (this.layoutType == UIListLayoutType.Horizontal)
			{
				float x = this._cells[i].RectTransform.anchoredPosition.x;
				Vector2 vector2 = new Vector2(-x - this.selectedTargetXOffset, this.container.anchoredPosition.y);
				float num3 = Mathf.Abs(vector2.x - this.container.anchoredPosition.x);
				if (num3 < this.selectedTargetEffectFalloff)
				{
					float num4 = Mathf.Lerp(this.restingScale, this.selectedTargetScale, Mathf.Pow(1f - num3 / this.selectedTargetEffectFalloff, 2f));
					this._cells[i].RectTransform.localScale = new Vector3(num4, num4, num4);
					this._cells[i].RectTransform.anchoredPosition = new Vector2(this._cells[i].RectTransform.anchoredPosition.x, this.restingYPos + Mathf.Lerp(0f, this.selectedTargetYOffset, Mathf.Pow(1f - num3 / this.selectedTargetEffectFalloff, 2f)));
					// Only horizontal mode rotates cells, by up to selectedTargetRotation degrees
					// about Z at full weight.
					this._cells[i].RectTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Lerp(0f, this.selectedTargetRotation, Mathf.Pow(1f - num3 / this.selectedTargetEffectFalloff, 2f))));
				}
				else
				{
					this._cells[i].RectTransform.localScale = new Vector3(this.restingScale, this.restingScale, this.restingScale);
					this._cells[i].RectTransform.anchoredPosition = new Vector2(this._cells[i].RectTransform.anchoredPosition.x, this.restingYPos);
					this._cells[i].RectTransform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
				}
			}
		}
		this._layoutGroupFrameCount++;
		if (this._layoutGroupFrameCount > 10)
		{
			this.layoutGroup.enabled = false;
		}
	}

	protected override void _OnDestroy()
	{
		base._OnDestroy();
		this.scrollRect.onEndDrag -= new Action(this._ScrollRect_OnEndDrag);
	}

	private void _ScrollRect_OnEndDrag()
	{
		// The loop keeps the cell with the smallest distance, so at least one cell must exist;
		// with none, mountCell stays null before DataIndex is read.
		if (this.layoutType == UIListLayoutType.Vertical)
		{
			MountCell mountCell = null;
			float num = float.PositiveInfinity;
			for (int i = 0; i < this._cells.Count; i++)
			{
				float y = this._cells[i].RectTransform.anchoredPosition.y;
				Vector2 vector = new Vector2(this.container.anchoredPosition.x, -y - this.selectedTargetYOffset);
				float num2 = Mathf.Abs(vector.y - this.container.anchoredPosition.y);
				if (num2 < num)
				{
					num = num2;
					mountCell = this._cells[i];
					// SelectedIndex gets the cell's position in _cells, and then ScrollToIndex
					// overwrites it with DataIndex; Initialize makes the two equal.
					this.SelectedIndex = i;
				}
			}
			this.ScrollToIndex(mountCell.DataIndex, true, 0.5f, this._onDragEnd);
		}
		else if (this.layoutType == UIListLayoutType.Horizontal)
		{
			MountCell mountCell2 = null;
			float num3 = float.PositiveInfinity;
			for (int j = 0; j < this._cells.Count; j++)
			{
				float x = this._cells[j].RectTransform.anchoredPosition.x;
				Vector2 vector2 = new Vector2(-x - this.selectedTargetXOffset, this.container.anchoredPosition.y);
				float num4 = Mathf.Abs(vector2.x - this.container.anchoredPosition.x);
				if (num4 < num3)
				{
					num3 = num4;
					mountCell2 = this._cells[j];
					this.SelectedIndex = j;
				}
			}
			this.ScrollToIndex(mountCell2.DataIndex, true, 0.5f, this._onDragEnd);
		}
	}

	public void ScrollToIndex(int index, bool animate = false, float time = 0.5f, Action onShowIndexComplete = null)
	{
		this.onShowIndexComplete = onShowIndexComplete;
		this.SelectedIndex = index;
		if (animate)
		{
			// Stopping any running tween on this object first keeps two tweens from driving the
			// container at once.
			iTween.Stop(base.gameObject);
			Vector2 toPosition = default(Vector2);
			if (this.layoutType == UIListLayoutType.Vertical)
			{
				// In animated mode, index selects an entry of _cells. The target uses the same
				// formula as _Update, so the chosen cell ends at distance zero and gets full
				// emphasis.
				float y = this._cells[index].RectTransform.anchoredPosition.y;
				toPosition = new Vector2(this.container.anchoredPosition.x, -y - this.selectedTargetYOffset);
			}
			else if (this.layoutType == UIListLayoutType.Horizontal)
			{
				float x = this._cells[index].RectTransform.anchoredPosition.x;
				toPosition = new Vector2(-x - this.selectedTargetXOffset, this.container.anchoredPosition.y);
			}
			// iTween calls the named start, update and complete methods by message on this
			// GameObject while it eases the container position.
			iTween.ValueTo(base.gameObject, new Hashtable
			{
				{
					"time",
					time
				},
				{
					"from",
					this.container.anchoredPosition
				},
				{
					"to",
					toPosition
				},
				{
					"easetype",
					iTween.EaseType.easeOutExpo
				},
				{
					"onstarttarget",
					base.gameObject
				},
				{
					"onstart",
					"_ContainerTween_OnTweenStart"
				},
				{
					"onupdatetarget",
					base.gameObject
				},
				{
					"onupdate",
					"_ContainerTween_OnTweenUpdate"
				},
				{
					"oncompletetarget",
					base.gameObject
				},
				{
					"oncomplete",
					"_ContainerTween_OnTweenComplete"
				}
			});
		}
		else
		{
			if (this.layoutType == UIListLayoutType.Vertical)
			{
				// Without animation, the position comes from index, cell size and spacing rather
				// than from the cell's actual position.
				this.container.anchoredPosition = new Vector2(0f, (float)index * (this.cellSize.y + this.cellSpacing.y));
			}
			else if (this.layoutType == UIListLayoutType.Horizontal)
			{
				// For example, with index 3, cell width 100 and spacing 10, x is -(3 × 110) - 50 =
				// -380.
				this.container.anchoredPosition = new Vector2(-((float)index * (this.cellSize.x + this.cellSpacing.x)) - this.selectedTargetXOffset, 0f);
			}
			// The callback runs at once, then is cleared so a later scroll cannot fire it again.
			if (this.onShowIndexComplete != null)
			{
				this.onShowIndexComplete();
			}
			this.onShowIndexComplete = null;
		}
	}
}
