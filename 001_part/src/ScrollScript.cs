/*
 * Lays out child cells in a row or column inside a frame otLength units long and lets the user
 * drag that strip with the mouse, with inertia after release and a spring back when it passes its
 * bounds. Cell positions and the drag bounds inLow/inHigh come from a fixed pitch of cellLength +
 * borderLength, and adding or removing cells updates inLength and inHigh. Each frame Update runs
 * dragging, release handling and the first/last-cell visibility callbacks, then stores the mouse
 * position so the next frame works from a one-frame delta. ClickDown and ClickUp must be wired to
 * press and release; they turn a press with no drag into a cell index for the callbacks.
 * Lock/Unlock freeze everything, while setLock only stops user scrolling and enables FloatCellTo.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class ScrollScript : MonoBehaviour
{

    //插件的，从inspector里面填写
    public bool isVertical = false;
    public int otLength = 750;//外边框的长度
    public int borderLength = 10;
    public int cellLength = 100;//点间距
    //生成数据
    int inLength = 0;
    /// <summary>
    /// Axis position of the strip when the first cell sits at the frame start, set by
    /// InitDraggingBoundary; it is one drag bound, and inHigh from ExtendBoundary is the other.
    /// </summary>
    int inLow = 0;
    int inHigh = 0;
    int otStartCellPos = 0;
    int otEndCellPos = 0;
    /// <summary>
    /// +1 for horizontal and -1 for vertical, where cells run downward in negative y; multiplying
    /// by it lets one comparison serve both axes.
    /// </summary>
    int direction = 1;
    //移动相关
    public int startOffset = 0;
    //显示用
    public Transform cellPrefab;
    bool isDragging = false;
    bool isClickDown = false;
    Vector2 lastMousePosition;
    /// <summary>
    /// Spring-back target on the scroll axis, stored in both x and y; (0,0) means no target is
    /// pending.
    /// </summary>
    Vector2 markPos;
    //还原数据
    Vector3 resetPos;


    public ICallable OnClickEvent;


    public ICallable OnClickDown;


    public ICallable OnClickUp;


    public bool isBattleSettingUI = false;
    public bool done = false;


    /// <summary>
    /// Set by Lock and cleared by Unlock, which is also an iTween oncomplete target; while set,
    /// Update and both click handlers do nothing.
    /// </summary>
    public bool isLock_level2 = false;

    public ICallable onFirstCellInOut;
    public ICallable onLastCellInOut;
    /// <summary>
    /// Last reported visibility, compared each frame so the callbacks fire only on a change.
    /// </summary>
    bool isFirstCellIn = false;
    bool isLastCellIn = false;
    /// <summary>
    /// When true, blocks dragging, inertia and spring back; FloatCellTo works only while it is
    /// true.
    /// </summary>
    public bool isLock = false;//公共变量
    public virtual void getOtLength()
    {
        if (isBattleSettingUI)
        {
            if (done) return;
            // Runs once per instance because of done; cameraScale is world units per screen pixel,
            // and the frame length comes from the screen width less a fixed 444.
            float cameraScale = Camera.main.orthographicSize * 2 / Screen.height;
            if (cameraScale > 1)
                otLength = (int)(Screen.width - 444 / cameraScale);
            else
            otLength = (int)(Screen.width * cameraScale - 444);
            done = true;
        }
    }




	public virtual void Awake ()
	{
        // Kept so Clear can put the strip back where the scene placed it.
        resetPos = transform.localPosition;
	}
		public virtual void Start ()
	{
        if (transform.childCount != 0)
        {
            // Lays out cells that are already children; skipped when there are none because
            // InitInnerSize reads child 0 unconditionally.
            InitInnerSize();
            InitDraggingBoundary();
        }
        direction = (IsHorizontal()) ? 1 : -1;
        getOtLength();
	}



    public virtual void Update()
    {
        if (isLock_level2 == true)
            return;
        Drag();
        Float();
        CheckCellInEvent();
        // Stored after Drag, so the next frame's CheckIsDragging and Drag measure movement over
        // one frame only.
        lastMousePosition.Set(PelrotoUtilty.adjustMouse(Input.mousePosition).x, PelrotoUtilty.adjustMouse(Input.mousePosition).y);
        getOtLength();
    }

    public virtual void Lock()
    {
        isLock_level2 = true;
    }
    public virtual void Unlock()
    {
        isLock_level2 = false;
    }

    public virtual int getCount() {
        return gameObject.transform.childCount;
    }

    #region 监听事件
    public virtual void ClickDown()
    {
        if (isLock_level2 == true)
            return;
        MapController.instance.isScrollClick = true;
        lastMousePosition.Set(PelrotoUtilty.adjustMouse(Input.mousePosition).x, PelrotoUtilty.adjustMouse(Input.mousePosition).y);
        int selectIndex = GetSelectIndex();

        if (-1 != selectIndex && null != OnClickDown)
            OnClickDown.Call(new object[] { selectIndex });
        // Stops any inertia or spring tween so the strip stays under the pointer.
        iTween.Stop(this.gameObject);
        isClickDown = true;
    }
    public virtual void ClickUp()
    {
        if (isLock_level2 == true)
            return;
        MapController.instance.isScrollClick = false;
        // Drag clears isClickDown once movement passes the threshold, so a drag ends without
        // OnClickEvent; OnClickUp fires on every unlocked release.
        if (true == isClickDown)
        {
            int selectIndex = GetSelectIndex();
            if (-1 != selectIndex && null != OnClickEvent)
                OnClickEvent.Call(new object[] { selectIndex });
        }
        if (null != OnClickUp)
            OnClickUp.Call(new object[0]);
        isClickDown = false;
    }
    #endregion




    public virtual Transform AddCell()
    {
        // GetPosOfNewCell also grows inLength as a side effect, which ExtendBoundary then uses to
        // move inHigh.
        Vector3 pos = GetPosOfNewCell();
        Transform cell = (Transform)GameObject.Instantiate(cellPrefab, pos, this.transform.rotation);
        cell.transform.parent = this.gameObject.transform;
        // The first cell also fixes inLow from the strip's current position; later cells only move
        // the far bound.
        if (1 == transform.childCount)
            InitDraggingBoundary();
        else
            ExtendBoundary();
        return cell;
    }
    public virtual void RemoveCell(int index)
    {
        if (index < 0 || index >= transform.childCount)
            return;
        Transform transRemove = transform.GetChild(index);
        transRemove.gameObject.SetActive(false);
        // Each following cell takes the old local position of the one before it; removing index 1
        // of four moves cell 2 into cell 1's slot and cell 3 into cell 2's.
        Vector3 prePosOfRemove = new Vector3(transRemove.localPosition.x, transRemove.localPosition.y, transRemove.localPosition.z);
        // 位置前移
        for (int i = index + 1; i < transform.childCount; ++i)
        {
            Transform transTemp = transform.GetChild(i);
            Vector3 curPos = new Vector3(transTemp.localPosition.x, transTemp.localPosition.y, transTemp.localPosition.z);
            transTemp.localPosition = new Vector3(prePosOfRemove.x, prePosOfRemove.y, prePosOfRemove.z);
            prePosOfRemove = new Vector3(curPos.x, curPos.y, curPos.z);
        }
        // Detached before destroying because destruction is deferred to the end of the frame; this
        // way childCount drops now, and the inLength refresh below sees the shorter list.
        transRemove.transform.parent = null;
        GameObject.DestroyObject(transRemove.gameObject);
        // Called only to refresh inLength for the last remaining cell; with 10 cells and
        // startOffset 0 that is 110*10 + 10 = 1110, so ExtendBoundary sets a horizontal inHigh 360
        // below inLow.
        GetPosOfCellByIndex(transform.childCount - 1);
        ExtendBoundary();
    }
    public virtual void RemoveAndAnimateCell(int index)
    {
        if (index < 0 || index >= transform.childCount)
            return;
        // Blocks input until the slide finishes; each moved cell calls Unlock when its tween
        // completes, and with no following cells the strip unlocks at once.
        Lock();
		Transform transRemove = transform.GetChild(index);
        Vector3 curPos = GetPosOfCellByIndex(index);
        for (int i = index + 1; i < transform.childCount; ++i)
        {
            Transform transTemp = transform.GetChild(i);
            Vector3 newPos = GetPosOfCellByIndex(i);
            // Only y is tweened, so the shift suits a vertical strip; each cell slides to the
            // previous slot's y over 1 s after a 1 s delay.
            iTween.MoveTo(transTemp.gameObject, new Hash { { "y", curPos.y }, { "time", 1 }, { "delay", 1 }, { "oncomplete", "Unlock" }, { "oncompletetarget", gameObject } });
            curPos = new Vector3(newPos.x, newPos.y, newPos.z);
        }
        if (index + 1 >= transform.childCount)
            Unlock();

        // The cell is not detached or destroyed here, so childCount below still includes it.
        MissionBarCell mbc = (MissionBarCell)transRemove.GetComponent("MissionBarCell");
        mbc.KickOut();

        GetPosOfCellByIndex(transform.childCount - 1);
        ExtendBoundary();
    }

    public virtual void Clear()
    {
        // Each child is unparented before it is destroyed; otherwise deferred destruction would
        // leave childCount unchanged and the loop would never end.
        while (transform.childCount != 0)
        {
            Transform transRemove = transform.GetChild(0);
            transRemove.transform.parent = null;
            GameObject.DestroyObject(transRemove.gameObject);
        }
        transform.localPosition = resetPos;
    }

    public virtual Transform GetCellByIndex(int index)
    {
        return transform.GetChild(index);
    }

    //监听公共方法 点击跳转到某个位置  pos是0~1
    public virtual void FloatCellTo(int index, float pos)
    {
        if (isLock == false) return;
        iTween.Stop(this.gameObject);
        // Leading-edge offset of the cell, turned into a world axis coordinate with the strip's
        // sign convention; dis is always 0.
        int inDes = GetInLengthByIndex(index);
        int dis = 0;
        if (!IsHorizontal())
            inDes = (int)(-dis - inDes + transform.position.y);
        else
            inDes = (int)(dis + inDes + transform.position.x);
        // Maps pos from 0 to 1 onto the span from otStartCellPos to otEndCellPos; with defaults,
        // startOffset 0 and a horizontal strip, that is 10 + 630*pos, so pos 0.5 gives 325 and
        // posNew = inLow + 325.
        float n = Mathf.Abs(otEndCellPos - otStartCellPos) * pos + otStartCellPos;
        float posNew = inLow + n * direction;
        // The strip moves by the gap between target and cell coordinate; MarkBackPoint runs on
        // each tween update, so overshooting a bound queues a spring back.
        float dt = posNew - inDes;
        if (IsHorizontal())
        {
            iTween.MoveTo(this.gameObject, new Hash { { "x", dt + transform.position.x }, { "onupdate", "MarkBackPoint" } });
        }
        else
        {
            iTween.MoveTo(this.gameObject, new Hash { { "y", dt + transform.position.y }, { "onupdate", "MarkBackPoint" } });
        }
    }
    public virtual void CheckCellInEvent()
    {
        if (transform.childCount == 0)
            return;
        bool bInOut;
        if (null != onFirstCellInOut)
        {
            bInOut = CheckIsFirstCellIn();
            if (bInOut != isFirstCellIn)
            {
                // The callback gets true when the cell has left the frame and false when it has
                // entered; the cached flags start false, so a cell already in view fires false on
                // the first check.
                onFirstCellInOut.Call(new object[] { !bInOut });
                isFirstCellIn = bInOut;
            }
        }
        if (null != onLastCellInOut)
        {
            bInOut = CheckIsLastCellIn();
            if (bInOut != isLastCellIn)
            {
                onLastCellInOut.Call(new object[] { !bInOut });
                isLastCellIn = bInOut;
            }
        }
    }
    /// <summary>
    /// The first cell counts as in view while its x is right of the frame's left edge (-otLength/2
    /// from the parent), or for a vertical strip while its y is below the top edge; otLength/2 is
    /// integer division.
    /// </summary>
    private bool CheckIsFirstCellIn() {
        if (IsHorizontal())
            return GetCellByIndex(0).position.x - transform.parent.position.x > -otLength / 2;
        return GetCellByIndex(0).position.y - transform.parent.position.y < otLength / 2;
    }
    private bool CheckIsLastCellIn() {
        if (IsHorizontal())
            return GetCellByIndex(transform.childCount - 1).position.x - transform.parent.position.x < otLength / 2;
        return GetCellByIndex(transform.childCount - 1).position.y - transform.parent.position.y > -otLength / 2;
    }

    // 以下均为私有方法
    Vector3 GetPosOfNewCell()
    {
        return GetPosOfCellByIndex(this.gameObject.transform.childCount);
    }
    /// <summary>
    /// World position of a slot's centre: frame start, plus the leading-edge offset, plus half a
    /// pitch. With otLength 750 and startOffset 0, index 0 gives x = -375 + 10 + 55 = -310 from the
    /// strip's x, or y = +310 for a vertical strip. It also sets inLength to the content length up
    /// to this slot, which AddCell and RemoveCell rely on.
    /// </summary>
    Vector3 GetPosOfCellByIndex(int index) {
        int length = GetInLengthByIndex(index);
        int inStart = -otLength / 2 + startOffset;

        Vector3 newPos;
        if (!IsHorizontal())
            newPos = new Vector3(transform.position.x, -inStart - (borderLength + cellLength) / 2 - length + transform.position.y, transform.position.z);
        else
            newPos = new Vector3(inStart + length + transform.position.x + (borderLength + cellLength) / 2, transform.position.y, transform.position.z);

        length += cellLength + borderLength;
        inLength = length >= otLength ? length : otLength;
        return newPos;
    }
    
    /// <summary>
    /// Measures the mouse's distance along the axis from the first cell's leading edge and divides
    /// it by the pitch of 110. A distance of 205 gives index 1; 215 also floors to 1 but lies past
    /// 210, in the border gap, so it returns -1, as does any index at or past childCount.
    /// </summary>
    int GetSelectIndex()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        float mousePosStanard = !IsHorizontal() ? mousePos.y : mousePos.x;
        float selfPosStandard = !IsHorizontal() ? transform.position.y : transform.position.x;
        float inStart = selfPosStandard + (-otLength / 2 + startOffset + borderLength) * direction;
        float distance = Mathf.Abs(mousePosStanard - inStart);
        int length = cellLength + borderLength;
        int index = Mathf.FloorToInt(distance / length);

        if (distance > (index + 1) * length - borderLength || index >= transform.childCount)
            return -1;

        return index;
    }
    /// <summary>
    /// Places existing children in local coordinates one pitch apart, starting half a cell plus one
    /// border in: with otLength 750, child 0 sits at -315 and child 1 at -205 (positive y for a
    /// vertical strip). inLength ends as 60 plus 110 per child, raised to otLength if shorter.
    /// </summary>
    void InitInnerSize()
    {
        inLength = borderLength + cellLength / 2;
        int inStart = -otLength / 2 + startOffset;
        int index = 0;

        while (true)
        {
            Transform transTemp = (Transform)this.gameObject.transform.GetChild(index);
            Vector3 localPos = transTemp.transform.localPosition;
            localPos.x = !IsHorizontal() ? 0 : inStart + inLength;
            localPos.y = !IsHorizontal() ? -(inStart + inLength) : 0;
            localPos.z = 0;
            transTemp.transform.localPosition = localPos;

            inLength += cellLength + borderLength;
            if (++index >= this.gameObject.transform.childCount)
                break;
        }
        inLength = inLength >= otLength ? inLength : otLength;
    }
    /// <summary>
    /// Whatever axis position the strip has at this moment becomes the resting start;
    /// otStartCellPos and otEndCellPos are read only by FloatCellTo.
    /// </summary>
    void InitDraggingBoundary()
    {
        inLow = !IsHorizontal() ? (int)transform.position.y : (int)transform.position.x;

        ExtendBoundary();

        otStartCellPos = GetInLengthByIndex(0);
        otEndCellPos = (otLength - cellLength - borderLength) * direction;
    }
    void ExtendBoundary()
    {
        // Because inLength is at least otLength, inHigh is at or below inLow for a horizontal
        // strip and at or above it for a vertical one; content shorter than the frame gives inHigh
        // == inLow, so the strip cannot scroll.
        inHigh = inLow + (otLength - inLength) * (!IsHorizontal() ? -1 : 1);
    }
    /// <summary>
    /// Offset of a cell's leading edge from the content start; index 3 with startOffset 0 gives
    /// 110*3 + 10 = 340.
    /// </summary>
    int GetInLengthByIndex(int index)
    {
        int res = 0;
        res += (cellLength + borderLength) * index + startOffset + borderLength;

        return res;
    }
    /// <summary>
    /// The 10-unit threshold applies to movement since the previous frame, because Update refreshes
    /// lastMousePosition every frame; slower motion neither starts nor continues a drag.
    /// </summary>
    bool CheckIsDragging()
    {
        // 添加对整体滑动的判断
		return (isDragging || isClickDown) && 
            ((lastMousePosition - (Vector2)PelrotoUtilty.adjustMouse(Input.mousePosition)).magnitude > 10);
    }

    //对移动的监听 拖动
    void Drag()
    {
        if (true == CheckIsDragging() && !isLock)
        {
            // Clearing isClickDown turns the press into a drag, so ClickUp will not report a cell
            // click.
            isClickDown = false;
            isDragging = true;
            Vector2 currentMousePosition = (Vector2)PelrotoUtilty.adjustMouse(Input.mousePosition);
            if (IsHorizontal())
                transform.Translate(currentMousePosition.x - lastMousePosition.x, 0, 0);
            else
                transform.Translate(0, currentMousePosition.y - lastMousePosition.y, 0);
        }
    }
    void Float()
    {
        // Runs every frame while the button is up; a pending spring back wins over inertia, and
        // clearing isDragging afterwards means inertia starts only on the first frame after
        // release.
        if (!Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
        {
            if (!FloatBackwards())
                FloatForwards();
			isDragging = false;
        }
    }
    bool FloatBackwards()
    {
        if (isLock)
            return false;

        if (true == isDragging || true == isClickDown)
            MarkBackPoint();
        if (0 != markPos.x || markPos.y != 0)
        {
            iTween.Stop(this.gameObject);
            if (IsHorizontal())
            {
                // MoveBy covers the remaining distance to the stored bound; markPos is then
                // cleared so the move is issued only once.
                iTween.MoveBy(this.gameObject, new Hash { { "x", (markPos.x - transform.position.x) } });
            }
            else
            {
                iTween.MoveBy(this.gameObject, new Hash { { "y", (markPos.y - transform.position.y) } });
            }
            markPos.Set(0, 0);
            return true;
        }
        return false;
    }
    void FloatForwards()
    {
        if(isLock==false)
		if (true == isDragging) { 
			// speed is the last frame's mouse delta; ValueTo eases it to 0 over 1 s, and
			// UpdateForwards translates by each intermediate value, so a 30-unit flick keeps
			// moving in shrinking steps.
			float speed = IsHorizontal() ? (PelrotoUtilty.adjustMouse(Input.mousePosition).x - lastMousePosition.x) : (PelrotoUtilty.adjustMouse(Input.mousePosition).y - lastMousePosition.y);
			iTween.ValueTo(this.gameObject, new Hash { { "from", speed }, { "to", 0 }, { "time", 1 }, { "onupdate", "UpdateForwards" } });
		}
    }
    void MarkBackPoint()
    {
        float targetPosStandard = !IsHorizontal() ? transform.position.y : transform.position.x;
        // Rounds toward zero (-3.7 to -3, 3.7 to 3) before comparing with the integer bounds.
        targetPosStandard = (targetPosStandard <= 0) ? Mathf.Ceil(targetPosStandard) : Mathf.Floor(targetPosStandard);
        // Multiplying by direction flips the comparisons for a vertical strip: past inLow means x
        // > inLow horizontally but y < inLow vertically; inside the bounds the mark is cleared.
        if (targetPosStandard * direction > inLow * direction)
            markPos.Set(inLow, inLow);
        else if (targetPosStandard * direction < inHigh * direction)
            markPos.Set(inHigh, inHigh);
        else
            markPos.Set(0, 0);
    }



    void UpdateForwards(object fValue)
    {
        if (IsHorizontal())
            transform.Translate((System.Single)fValue, 0, 0);
        else
            transform.Translate(0, (System.Single)fValue, 0);
		// When inertia carries the strip past a bound, markPos is set; the next Float call then
		// stops this tween and springs back.
		MarkBackPoint();
    }
    bool IsHorizontal()
    {
        return !isVertical;
    }
				public virtual void setLock (bool result)
			{
					isLock = result;
			}
		public virtual void Main ()
	{
	}
}
