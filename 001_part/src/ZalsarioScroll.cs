/*
 * Lays out this transform's children as a horizontal row of cells. Each cell's scale grows as its
 * left edge nears a fixed zoom point, so one cell at a time is enlarged and counted as current. A
 * single offset, pos, drives the layout: Drag, Move and the iTween callbacks change it, and
 * PlaceCells rebuilds every child's scale and position from it. Each frame Update reads the
 * pointer, turns a release into inertia or a snap to the nearest cell (Divert), then applies
 * dragging. Start computes the zoom geometry that AddCell and layout depend on, and isLock freezes
 * all of this while RemoveCell animates.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ZalsarioScroll : MonoBehaviour {
	public int bgLength = 750;  // Length of Background
	public int borderLength = 10;  // Length of border between items
	public int cellLength= 100;  // Length of items
	public Transform cellPrefab;

	private float zmPos;  // Position of Center Items
	private float zmLeftLen;  // Left Bound of Center Items
	private float zmRightLen;  // Right Bound of Center Items
	
	/// <summary>
	/// Lowest value pos may take, where the last cell's left edge sits at zmPos; ResetBoundary
	/// recomputes it when the child count changes.
	/// </summary>
	private float leftBoundary;
	/// <summary>
	/// isClickDown lasts from press until release or until Drag turns the press into a drag, so
	/// OnClickUp only treats undragged presses as clicks.
	/// </summary>
	private bool isDragging, isClickDown;
	/// <summary>
	/// True while an inertia or FloatToByIndex tween owns pos; Float skips Divert meanwhile.
	/// </summary>
	private bool isFloating;
	/// <summary>
	/// position is the pointer at the press or at the last applied drag step; devicePos is the
	/// pointer this frame.
	/// </summary>
	private Vector2 position, devicePos;
	/// <summary>
	/// Set once two or more touches appear and cleared only when every touch has ended; lastPos
	/// keeps devicePos frozen for that time.
	/// </summary>
	private bool multiTouch;
	private Vector2 lastPos;
	
	/************* Events ****************/
	public ICallable OnClickEvent, OnCellChangedEvent, cellChangedEvent;
	/// <summary>
	/// Called with no arguments when a click on a non-current cell starts a move to that cell.
	/// </summary>
	public ICallable OnClickNoncentralEvent;
	public ICallable beginDraggingCallback;
	public ICallable endDraggingCallback;
	
	[Serializable]
	private class ZoomProperty{
		public float Pos=0.5f, Size=1.5f, LeftSide=0.1f, RightSide=0.1f;
	}
	
	private ZoomProperty zmProperty = new ZoomProperty();
	/// <summary>
	/// Scroll offset: the local x of the first cell's left edge, kept within leftBoundary..zmPos by
	/// Move.
	/// </summary>
	private float pos;
	private Transform curChild;
	private int curIndex;
	/// <summary>
	/// Runs from 0, when the current cell has just become current (lerp 0.5), to 1 when it is fully
	/// enlarged; written by PlaceCells.
	/// </summary>
	private float curCellLerp;
	/// <summary>
	/// Set in Start: half the width of an enlarged cell, and the spacing between unscaled cells.
	/// </summary>
	private float scaledHalf, unitLength;
	/// <summary>
	/// Each Awake overwrites this, so it refers to the last instance awakened.
	/// </summary>
	[NonSerialized] 
	public static ZalsarioScroll instance;
	/// <summary>
	/// While on, dragging is off, clicks on non-current cells are ignored and PlaceCells puts
	/// non-current cells at z 10.
	/// </summary>
	private bool totrialMode;

	public virtual void Awake(){
		instance = this;
	}

	private Transform rmCell;
	private float REMOVE_TIME = 1, REMOVE_DELAY = 0.6f;
	/// <summary>
	/// isLock holds from a successful RemoveCell until removeCellStep2, pausing Update and
	/// rejecting further removals; isDiverting holds while a Divert snap tween runs.
	/// </summary>
	private bool isLock, isDiverting=false;

	/************* Public Function ****************/		
	public virtual void setTotrialMode(bool result)
	{
		// Acting only on a change keeps the z shifts from stacking.
		if (totrialMode == result)
			return;
		totrialMode = result;
		float dir = result ? 1f : -1f;
		// Turning the mode on moves this object 50 toward negative z and each non-current child 10
		// toward positive z; turning it off reverses both.
		float selfZ = transform.localPosition.z - 50 * dir;
		Vector3 selfVec = transform.localPosition;
		selfVec.z = selfZ;
		transform.localPosition = selfVec;
		for (int i = 0; i < transform.childCount; i++) {
			if (i != curIndex ) {
				float zPos = transform.GetChild(i).localPosition.z + 10 * dir;
				Vector3 tmpVec = transform.GetChild(i).localPosition;
				tmpVec.z = zPos;
				transform.GetChild(i).localPosition = tmpVec;
			}
		}
	}
	
	public virtual void Clear(){
		// Walks backwards because detaching shifts later indexes; detaching first makes childCount
		// drop at once, since Destroy only takes effect at the end of the frame.
		for (int i = transform.childCount-1; i >= 0; i--) {
			Transform kid = transform.GetChild(i);
			kid.parent = null;
			GameObject.Destroy(kid.gameObject);
		}
	}
	
	public virtual void ClearCell(int i){
		Transform kid = transform.GetChild(i);
		kid.parent = null;
		GameObject.Destroy(kid.gameObject);
	}
	
	public virtual int GetChildCount(){
		return transform.childCount;
	}
	
	public virtual Transform GetCurrentCell(){
		// Null when empty or when curIndex has run one past the last child.
		if(transform.childCount==0 || transform.childCount== curIndex) return null;
		return transform.GetChild(curIndex);
	}
	
	public virtual Transform GetCellByIndex(int index){
		try{
			return transform.GetChild (index);
		}catch(Exception ){
			Log.DebugError("** Scroll Out Of Range: Index == " + index);
		}
		return null;
	}
	
	public virtual int GetCurIndex(){
		return curIndex;
	}
	
	public virtual void RefreshCurIndex(){
		// Starts one before curIndex, or at 0 when curIndex is 2 or less (5 starts at 4, 2 at 0),
		// and takes the first child scaled at least halfway from 1 to Size; if none qualifies
		// curIndex is unchanged.
		for(int i=curIndex-2 <= 0 ? 0 : curIndex-1;i<transform.childCount;++i){
			Transform kid = transform.GetChild (i);
			if((kid.localScale.x - 1f) / (zmProperty.Size - 1f)>=0.5f){				
				curIndex = i;
				break;
			}
		}
	}
	
	public virtual float GetCurrentCellLerp(){
		return curCellLerp;
	}
	
	public virtual GameObject AddCell(GameObject obj){
		Transform child = obj.transform;
		// The new cell's left edge is the last cell's right edge plus the border, or zmPos for the
		// first cell; zmPos is 0 until Start runs.
		float tmpPos = zmPos;
		if (transform.childCount > 0) {
			Transform last = transform.GetChild (transform.childCount-1);
			tmpPos = last.localPosition.x + last.localScale.x * cellLength / 2 + borderLength;
		}
		float tmpScale = GetScale (tmpPos);
		Vector3 scaleVec = child.localScale;
		scaleVec.x = tmpScale;
		child.localScale = scaleVec;
		scaleVec = child.localScale;
		scaleVec.y = tmpScale;
		child.localScale = scaleVec;
		// Left edge to centre: the first cell's left edge is zmPos, where GetScale returns Size,
		// so its centre is zmPos + scaledHalf.
		tmpPos += transform.childCount != 0 ? tmpScale * cellLength / 2 : scaledHalf;

		child.parent = transform;
		Vector3 posVec = child.localPosition;
		posVec.x = tmpPos;
		child.localPosition = posVec;
		posVec = child.localPosition;
		posVec.y = 0;
		child.localPosition = posVec;
		posVec = child.localPosition;
		posVec.z = 0;
		child.localPosition = posVec;
		ResetBoundary ();		
		return obj;
	}

	public virtual bool RemoveCell(int index){
		/************** Check ***************/
		bool fd = true;
		// Rejects bad indexes and calls made while an earlier removal is still animating.
		if(index < 0 || index >= transform.childCount || fd == isLock ){
			Log.Debug("-----------------------------------------");
			return false;
		}
		Log.Debug("****************************************");
		
		/************** Swap With Right Side ***************/
		isLock = true;
		
		rmCell = transform.GetChild(index);
		Vector3 fromPos = new Vector3(rmCell.localPosition.x, rmCell.localPosition.y, rmCell.localPosition.z) ;
		Vector3 fromScale = new Vector3(rmCell.localScale.x, rmCell.localScale.y, rmCell.localScale.z);
		int i = 0;
		Transform child = null;
		Vector3 toPos = new Vector3(), toScale = new Vector3();

		// Neighbours slide one slot toward the gap: each tweens to the position and scale its
		// neighbour had before, the nearest taking the removed cell's. Removing the last cell
		// shifts cells on its left rightwards and lowers curIndex; otherwise cells on the right
		// shift left.
		if (transform.childCount > 1) {
			if (transform.childCount - 1 == index) {
				// Remove Last
				curIndex--;
				for (i = index - 1; i >= 0; i--){
					child = transform.GetChild (i);
					toPos = new Vector3(child.localPosition.x, child.localPosition.y, child.localPosition.z);

					 iTween.MoveTo(child.gameObject, new Hashtable(){			
								{"x", fromPos.x},
								{"y", fromPos.y},
								{"z", fromPos.z},
								{"time", REMOVE_TIME},
								{"islocal", true}
							});
					
					fromPos = new Vector3(toPos.x, toPos.y, toPos.z);
					toScale = new Vector3(child.localScale.x, child.localScale.y, child.localScale.z);
					
					iTween.ScaleTo(child.gameObject, new Hashtable(){
						{"time", REMOVE_TIME},
						{"scale", new Vector3(fromScale.x, fromScale.y, fromScale.z)}
					});
										 
					fromScale = new Vector3(toScale.x, toScale.y, toScale.z);		 
				}
				
			} else {
				// Remove Non-Last
				for (i = index+1; i < transform.childCount; i++){
					child = transform.GetChild (i);
					toPos = new Vector3(child.localPosition.x, child.localPosition.y, child.localPosition.z);

					iTween.MoveTo(child.gameObject, new Hashtable(){			
								{"x", fromPos.x},
								{"y", fromPos.y},
								{"z", fromPos.z},
								{"time", REMOVE_TIME},
								{"islocal", true}
							});
					
					fromPos = new Vector3(toPos.x, toPos.y, toPos.z);
					toScale = new Vector3(child.localScale.x, child.localScale.y, child.localScale.z);
					
					iTween.ScaleTo(child.gameObject, new Hashtable(){
						{"time", REMOVE_TIME},
						{"scale", new Vector3(fromScale.x, fromScale.y, fromScale.z)}
					});
										 
					fromScale = new Vector3(toScale.x, toScale.y, toScale.z);		 
				}
				// removeCellStep2 later recomputes curIndex with RefreshCurIndex once the row has
				// settled.
				curIndex++;
			}
		}
		// The removed cell moves 1 along z and shrinks to zero; iTween's oncomplete on this object
		// then runs removeCellStep2.
		float zPos = rmCell.localPosition.z + 1;
		Vector3 tmpVec = rmCell.localPosition;
		tmpVec.z = zPos;
		rmCell.localPosition = tmpVec;
		
		iTween.ScaleTo (rmCell.gameObject, new Hashtable(){
			{"scale", new Vector3(0, 0, 1)},
			{"time", REMOVE_TIME},
			{"oncomplete", "removeCellStep2"},
			{"oncompletetarget", this.gameObject}
		});
		return true;
	}

	private void removeCellStep2() {
		// Detached before ResetBoundary and RefreshCurIndex so both see only the remaining
		// children; clearing isLock last resumes Update.
		rmCell.transform.parent = null;
		GameObject.DestroyObject(rmCell.gameObject);
		ResetBoundary ();
		RefreshCurIndex ();
		isLock = false;
	}

	public virtual void Start(){
		// Needs a tk2dButton on this object; its press and release events drive OnClickDown and
		// OnClickUp.
		tk2dButton button = (tk2dButton)this.GetComponent("tk2dButton");
		button.ButtonDownEvent += OnClickDown;
		button.ButtonUpEvent += OnClickUp;
		
		scaledHalf = cellLength * zmProperty.Size / 2;
		unitLength = cellLength + borderLength;
		float leftLen = unitLength, rightLen = zmProperty.Size * cellLength + borderLength;
		// With defaults (750, 10, 100, Size 1.5, Pos 0.5): scaledHalf 75, unitLength 110, zmPos =
		// 580 * 0.5 - 365 = -75.
		zmPos = (bgLength - borderLength - borderLength - zmProperty.Size * cellLength) * zmProperty.Pos - (bgLength - borderLength * 2) / 2f;
		// Each zoom range is its neighbour length unless a side fraction of bgLength is at least
		// as large: 110/750 ≈ 0.15 exceeds 0.1, so zmLeftLen is 110 and zmRightLen 160.
		zmLeftLen = leftLen / bgLength <= zmProperty.LeftSide ? zmProperty.LeftSide * bgLength : leftLen;
		zmRightLen = rightLen / bgLength <= zmProperty.RightSide ? zmProperty.RightSide * bgLength : rightLen;
		
		pos = zmPos;
		this.PlaceCells (zmPos);
		ResetBoundary ();
		
		if (transform.childCount > 0)
			Divert ();
		curCellLerp = 1;
	}
	
	public virtual void ResetBoundary(){		
		// The Size terms cancel, leaving zmPos - unitLength * (count - 1): 5 cells with defaults
		// give -75 - 440 = -515.
		leftBoundary = zmPos + zmProperty.Size * cellLength / 2f - unitLength * (transform.childCount-1) - scaledHalf;
	}
	
	public virtual void Update(){
		bool fd = true;
		if (transform.childCount == 0 || fd == isLock)
			return;
		UpdateDevicePos ();
	
		Float ();
		if(!totrialMode){
			Drag ();
		}
		// True when the first cell's left edge is over 10 right of zmPos or the last cell's over
		// 10 left of it; every tween on this object then stops.
		if(fd == IsOutOfSide()){
			iTween.Stop(this.gameObject);
			if(null != endDraggingCallback)
				endDraggingCallback.Call(new object[0]);
		}
	}
	
	public virtual void UpdateDevicePos(){
		bool fd = true;
		if (DeviceType.Desktop == SystemInfo.deviceType) {
			devicePos = PelrotoUtilty.adjustMouse (Input.mousePosition);
		} else if(DeviceType.Handheld == SystemInfo.deviceType){
			// Frozen at lastPos during multi-touch so a second finger never drags the row.
			if(fd == multiTouch){
				devicePos = lastPos;
				if(0 == Input.touchCount)
					multiTouch = false;				
			}else{
				if(1 < Input.touchCount)
				{
					multiTouch = true;
					lastPos = devicePos;				
				}
				if(1 ==Input.touchCount)
					devicePos = PelrotoUtilty.adjustMouse(Input.GetTouch(0).position);
			}
		}
	}
	
	public virtual bool IsOutOfSide(){
		// Reads children, so the caller must ensure there is at least one; Update does.
		bool cdt = GetCellLeft (transform.GetChild (0)) > zmPos + 10 ;
		if (!cdt) {
			cdt = GetCellLeft (transform.GetChild (transform.childCount - 1)) < zmPos - 10;
		}
		return cdt;
	}
	
	public virtual float GetCellLeft(Transform child){
		return child.transform.localPosition.x - cellLength * child.transform.localScale.x / 2;
	}
	
	/************* Mouse Event ****************/	
	public virtual void OnClickDown(object button){
		UpdateDevicePos ();
		position.Set (devicePos.x, devicePos.y);
		// A press halts any inertia, snap or float tween so the row stays under the pointer.
		iTween.Stop (this.gameObject);
		
		isClickDown = true;
		isDiverting=false;
		isFloating = false;
	}	
	
	public virtual void OnClickUp(object button){
		bool fd = true;
		if (fd != isClickDown)
			return;
		if (transform.childCount != 0) {
			int index = GetSelectedIndex();
			
			// Current cell raises OnClickEvent with its index; another cell is scrolled to unless
			// in totrial mode; a miss (-1) does nothing.
			if( index == curIndex && fd == isClickDown && null != OnClickEvent)
				OnClickEvent.Call(new object[]{index});
			else if( index != curIndex && -1 != index && ! totrialMode){
				FloatToByIndex(index);
				if(null != OnClickNoncentralEvent)
					OnClickNoncentralEvent.Call(new object[0]);
			}
		}
		isClickDown = false;
	}
	
	public virtual int GetSelectedIndex(){
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		mousePos.x -= transform.position.x;
		mousePos.y -= transform.position.y;
		
		curChild = transform.GetChild (curIndex);
		float len = curChild.localScale.x * cellLength / 2;
		// Inside the current cell's x span gives curIndex; right of it searches higher indexes,
		// left of it lower ones.
		return mousePos.x >= curChild.localPosition.x - len ? 
			(mousePos.x <= curChild.localPosition.x + len ? curIndex : _GetSelectedIndex(mousePos, 1)) : _GetSelectedIndex(mousePos, -1);
	}

	/* direction == (-1 or 1) */
	public virtual int _GetSelectedIndex(Vector2 mousePosInWorld, int direction){
		// Direction 1 visits curIndex+1 up to the last child, -1 visits curIndex-1 down to 0; each
		// hit box is a square of half-side len around the cell.
		int maxLen = (1 == direction ? transform.childCount - curIndex : curIndex + 1);
		for (int i = 1; i < maxLen; i++) {
			int idx = i * direction;
			Transform child = transform.GetChild (curIndex + idx);
			float len = child.localScale.x * cellLength / 2;
			if(mousePosInWorld.x >= child.localPosition.x - len)
				if(mousePosInWorld.x <= child.localPosition.x + len)
					if(mousePosInWorld.y >= child.localPosition.y - len)
						if(mousePosInWorld.y <= child.localPosition.y + len)
							return curIndex + idx;
		}
		return -1;
	}

	
	/************* Control ****************/

	private void Float(){
		bool fd = true;
		// Proceeds only on release: desktop with the left button neither held nor just pressed, or
		// handheld with the single touch ending or cancelled, or no touches, while multi-touch is
		// off.
		if (!( (DeviceType.Desktop == SystemInfo.deviceType)
			&& !Input.GetMouseButton(0)
			&& !Input.GetMouseButtonDown(0)
			|| (DeviceType.Handheld == SystemInfo.deviceType)
			&& ( (1 == Input.touchCount && (TouchPhase.Ended == Input.touches[0].phase 
			|| TouchPhase.Canceled == Input.touches[0].phase))
			|| (0 == Input.touchCount))
			&& fd != multiTouch )) 
			return;
		if(fd == isDragging)
			FloatForwards ();

		if (curIndex >= transform.childCount)
			curIndex--;
		// Snaps only when no tween owns pos and the current cell is more than 0.001 from full
		// Size.
		if (!isDiverting && !isFloating)
			if (Mathf.Abs(transform.GetChild (curIndex).localScale.x - zmProperty.Size) > 0.001f)
				Divert ();
		isDragging = false;
	}
	
	private void Drag(){
		bool fd = true;
		if (fd == isDragging || fd == isClickDown) {
			// Moves once the pointer is over 30 units from position; each step applies the whole
			// offset and resets position, so press at x 100 and pointer at 140 give Move(40) and
			// position 140.
			if (Mathf.Sqrt ((position.x - devicePos.x) * (position.x - devicePos.x)
				+ (position.y - devicePos.y) * (position.y - devicePos.y)) > 30) {
				if((DeviceType.Handheld == SystemInfo.deviceType && 1 == Input.touchCount && TouchPhase.Moved == Input.touches[0].phase && (! multiTouch))
				|| DeviceType.Desktop == SystemInfo.deviceType ){
					isClickDown = false;
					isDragging = true;
					Move (devicePos.x - position.x);
					position.Set (devicePos.x, devicePos.y);
					if(null != beginDraggingCallback)
						beginDraggingCallback.Call(new object[0]);
				}				
			}
		}
	}
	
	private bool Move(float offset){
		float newPos = pos + offset;
		bool flag = false;
		// Returns true only without clamping: pos -100 plus 40 is -60, clamped to -75, false.
		if (newPos > zmPos)
			pos = zmPos;
		else if (newPos < leftBoundary)
			pos = leftBoundary;
		else{
			pos = newPos;
			flag = true;
		}		
		this.PlaceCells (pos);
		return flag;
	}
	
	/************* float Act ****************/
	private void FloatForwards(){
		isFloating = true;
		// Offset left since the last drag step is the release speed; below 0.1 in size it ends at
		// once, otherwise iTween eases it to 0 over 0.5 s, adding each value to pos.
		float speed = devicePos.x - position.x;
		if ((speed < 0.1f && speed >= 0) || (speed > -0.1f && speed <= 0))
			CompleteForwards ();
		else{
			iTween.ValueTo (this.gameObject, new Hashtable(){
				{"from", speed},
				{"to", 0},
				{"time", 0.5f},
				{"onupdate", "UpdateForwards"},
				{"onComplete", "CompleteForwards"}
			});
		}
	}
	
	private void UpdateForwards(float fValue){		
		// Goes on while the value is at least 0.1 in size (or exactly 0) and Move wasn't clamped;
		// otherwise stops and reports dragging over.
		if ((fValue >= 0.1f || fValue <= 0) && (fValue <= -0.1f || fValue >= 0) && Move (fValue))
			return;
		iTween.Stop (this.gameObject);
		isFloating = false;
		if(null != endDraggingCallback)
			endDraggingCallback.Call(new object[0]);
	}
	
	private void CompleteForwards(){
		isFloating = false;
		if(null != endDraggingCallback)
			endDraggingCallback.Call(new object[0]);
	}
	
	public virtual void FloatToByIndex(int index){
		iTween.Stop (this.gameObject);
		Transform child = transform.GetChild(index);
		// Distance from the target's centre to zmPos + Size*cellLength - cellLength/2 (zmPos + 100
		// by default) for cells right of current, or zmPos + cellLength/2 for cells left; a centre
		// at zmPos + 300 gives -200.
		float speed = index >= curIndex ? zmPos + zmProperty.Size * cellLength - cellLength / 2 - child.localPosition.x
				: zmPos + cellLength / 2 - child.localPosition.x;
		isDiverting = false;
		isFloating = true;
		iTween.ValueTo (this.gameObject, new Hashtable(){
			{"from", pos},
			{"to", pos + speed},
			{"time", 0.5f},
			{"easetype", "easeInOutQuad"},
			{"onupdate", "UpdateFloatTo"},
			{"oncomplete", "CompleteForwards"}
		});
		if(null != beginDraggingCallback)
			beginDraggingCallback.Call(new object[0]);
	}


	public virtual void UpdateFloatTo(float ttt){
		// Turns the tweened absolute value into a Move offset so clamping still applies.
		Move(ttt-pos);
	}
	
	/**************	  Divert	****************/	
	private void Divert(){
		Transform child = transform.GetChild (0);
		float tmpBound = GetLeftBoundary (child);
		float dValue = zmPos - tmpBound;
		// Scrolled distance over unit spacing estimates the cell at the zoom point: 250 gives i =
		// 2.
		int i = (int)(dValue / (cellLength + borderLength));
		
		child = transform.GetChild (i);
		dValue = GetDif (child);
		// Share of zmLeftLen by which that cell's left edge trails zmPos: 30/110 ≈ 0.27 keeps cell
		// i and tweens pos by +30; 0.5 or more picks cell i+1, whose offset is negative.
		float dPercent = dValue / zmLeftLen;
		if (dPercent == 0 || 1 - dPercent < 0.0001f) {
			curIndex = i;
			curChild = transform.GetChild(i);
		}else {								
			isDiverting = true;
			if (dPercent < 0.5f) {
				curIndex = i;
				curChild = child;
			} else {
				curIndex = ++ i;
				curChild = transform.GetChild (i);
				dValue = GetDif (curChild);
				
			}
			if (zmPos < GetLeftBoundary (curChild)) {
				// For a cell right of zmPos the offset is scaled by unitLength/zmRightLen (110/160
				// by default).
				dValue = dValue / zmRightLen * unitLength;
			}
		
			iTween.ValueTo (this.gameObject, new Hashtable(){
				{"from", pos},
				{"to", pos + dValue},
				{"time", 0.5f},
				{"easeType", "easeInOutQuad"},
				{"onupdate", "UpdateDiverting"},
				{"oncomplete", "CompleteDiverting"}
			});
			
			// Fires as the snap starts, not when it ends.
			if(null != endDraggingCallback)
				endDraggingCallback.Call(new object[0]);
		}		
	}	
	
	private void UpdateDiverting(float v){
		// Sets pos directly, bypassing Move's clamping.
		this.pos = v;		
		this.PlaceCells (pos);
	}	
	
	private void CompleteDiverting(){
		isDiverting = false;
	}
	
	private float GetLeftBoundary(Transform child){
		return child.localPosition.x - child.localScale.x * cellLength / 2; 
	}
	
	private float GetDif(Transform child){
		return zmPos - GetLeftBoundary (child);
	}
		
	/************* Functions ****************/	
	private void PlaceCells(float tmpPos){
		bool fd = true;
		if (transform.childCount > 0) {
			for (int i = 0; i < transform.childCount; i++) {
				Transform child = transform.GetChild (i);
				float curScale = GetScale (tmpPos);
				// Maps scale 1..Size to 0..1; a cell reaching 0.5 becomes current and raises both
				// change events unless isLock holds.
				float lerpVal = (curScale - 1f) / (zmProperty.Size - 1f);
				if (lerpVal >= 0.5f) {					
					if (curIndex != i && !isLock) {
						curIndex = i;
						if (null != OnCellChangedEvent)
							OnCellChangedEvent.Call(new object[]{curIndex});
						if (null != cellChangedEvent)
							cellChangedEvent.Call(new object[]{curIndex});
					}
					curCellLerp = (lerpVal - 0.5f) * 2f;
				}
				
				Vector3 scaleVec = child.transform.localScale;
				scaleVec.x = curScale;
				child.transform.localScale = scaleVec;
				scaleVec = child.transform.localScale;
				scaleVec.y = curScale;
				child.transform.localScale = scaleVec;
				// A cell's left edge is tmpPos and its centre half its scaled width further; the
				// next cell starts after its scaled width plus borderLength.
				float cellPos = tmpPos + cellLength / 2 * curScale;
				
				Vector3 posVec = child.transform.localPosition;
				posVec.x = cellPos;
				child.transform.localPosition = posVec;
				posVec = child.transform.localPosition;
				posVec.y = 0;
				child.transform.localPosition = posVec;
				posVec = child.transform.localPosition;
				// curIndex is read as updated so far in this pass.
				posVec.z = fd == (totrialMode && curIndex != i) ? 10 : 0;
				child.transform.localPosition = posVec;

				tmpPos = tmpPos + cellLength * curScale + borderLength;

			}
		}
	}	
	
	public virtual float GetScale(float curPos){		
		float tmpDif = zmPos - curPos;
		float tmpAbs = Mathf.Abs (tmpDif);
		float scale = 1;
		// Interpolates from Size at zmPos to 1 at the end of the left or right range, and is 1
		// beyond it: 55 left with zmLeftLen 110 gives 1.25, lerp 0.5.
		if (tmpDif > 0 && tmpAbs < zmLeftLen) {
			scale += (1 - tmpAbs / zmLeftLen) * (zmProperty.Size - 1);
		}else if (tmpDif < 0 && tmpAbs < zmRightLen) {
			scale += (1 - tmpAbs / zmRightLen) * (zmProperty.Size - 1);
		}else if(tmpDif==0){
			scale = zmProperty.Size;
		}
		return scale;
	}	
}
