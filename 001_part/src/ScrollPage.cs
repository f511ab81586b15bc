/*
 * Lays out child transforms as a paged grid of cells and scrolls the pages by dragging, with
 * snapping. Start (or the first AddCell) computes the page size and the cell slots in posList,
 * then RangePage groups any existing children into pages, and AddCell appends more cells later.
 * Each frame Update turns input into mBtnState, moves every page with Move while dragging, and on
 * release either floats to a neighbouring page or snaps back through an iTween that calls
 * OnUpdateDivert. mPos holds the previous frame's input position that every delta is measured
 * against, and curPageIndex tracks the page nearest the origin. A tap with no drag is hit-tested
 * down to a cell and passed to OnClickEvent.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class ScrollPage : MonoBehaviour
{
	public Vector2 cellSize;
	/// <summary>
	/// x is the number of rows and y the number of columns: y multiplies the horizontal page size
	/// and is the row stride in GetSelectedCell.
	/// </summary>
	public Vector2 cellNum;
	public Vector2 cellBorder;
	/// <summary>
	/// Overwritten from the screen width by getPageBorder at Start and every frame; it is the gap
	/// between pages in NewPage and GetSelectedPage.
	/// </summary>
	public int pageBorder = 100;
	/// <summary>
	/// Z given to a page each time AddCell places a cell on it.
	/// </summary>
	public float localPosZ = -2;
	public FloatType floatType;
	public FloatDirection floatDirection;
	/// <summary>
	/// Direction cells advance within one line of a page; increaseOrder2 is the direction in which
	/// each new line starts.
	/// </summary>
	public IncreaseOrder increaseOrder1;
	public IncreaseOrder increaseOrder2;
	/// <summary>
	/// OnClickEvent receives the clicked cell's Transform; OnMovingEvent and OnCompleteEvent are
	/// called every frame while scrolling or idle, not just once.
	/// </summary>
	public ICallable OnClickEvent  ;
	public ICallable OnCompleteEvent  ;
	public ICallable OnMovingEvent  ;
	public MouseButtonState mBtnState = MouseButtonState.Nothing;
	
	/// <summary>
	/// Slots per page: cellNum.x * cellNum.y, plus one when a line object takes slot 0 of each
	/// page.
	/// </summary>
	private int cellMax;
	private Vector2 pageSize ;
	/// <summary>
	/// Local position of each slot in fill order, indexed by slot number.
	/// </summary>
	private Vector2[] posList;
	private int posIndex ;
	/// <summary>
	/// Input position from the previous frame; on a handheld with no touches GetInputPos keeps
	/// returning it.
	/// </summary>
	private Vector3 mPos;
	
	//scroll
	private ScrollState scrollState = ScrollState.Nothing;
	/// <summary>
	/// Axis mask, (1,0) or (0,1), that Move multiplies deltas by so pages only move along the
	/// scroll axis.
	/// </summary>
	private Vector2 offsetDirection;
	/// <summary>
	/// Index of the current page child, kept within 0..childCount-1 by UpdateCurChildIndex.
	/// </summary>
	private int curPageIndex;
	/// <summary>
	/// When set, NewPage gives each page a line object as its first child, and cell slot indices
	/// are shifted by one.
	/// </summary>
	private bool _isAddline ;
	/// <summary>
	/// Stops cellMax from being raised for the line more than once.
	/// </summary>
	private bool isDone;
	private bool initialized;
	
	/// <summary>
	/// Appends obj to the last page, or to a new page once the last one holds cellMax children
	/// (line included). With cellMax 6 and a full last page, the seventh cell opens a new page
	/// placed one stride beyond it.
	/// </summary>
	public virtual void AddCell(Transform obj, bool isAddline){
		_isAddline = isAddline;
		// Layout fields must be computed before any page or slot is used, so AddCell may run
		// before Unity calls Start.
		if(!initialized){
			Start();
		}
		Transform curPage = null;
		if(isAddline && !isDone){
			cellMax++;
			isDone = true;
		}
		
		if(transform.childCount == 0){
			curPage = NewPage(transform.childCount, false);
		}else if(transform.GetChild(transform.childCount - 1).childCount == cellMax){
			curPage = NewPage(transform.childCount, true);
		}else{
			curPage = transform.GetChild(transform.childCount - 1);
		}
		// Parent first so curPage.childCount - 1 is obj's own index, which NewCell uses as its
		// slot.
		obj.parent = curPage;
		NewCell(obj, curPage, curPage.childCount - 1);
		
		Vector3 pagePos = curPage.localPosition;
		pagePos.z = localPosZ;
		curPage.localPosition = pagePos;
	}

	virtual public void Start(){
		bool shfn = true;
		getPageBorder();
		// Returns once initialized, so a later call, such as Unity's Start after AddCell, only
		// refreshes pageBorder.
		if(shfn == initialized)
			return;
		initialized = true;
		// A tk2dButton on the same object is required; its down and up events drive ClickDown and
		// ClickUp.
		tk2dButton tk2dBut = (tk2dButton)gameObject.GetComponent(typeof(tk2dButton));
		tk2dBut.ButtonDownEvent += ClickDown;
		tk2dBut.ButtonUpEvent += ClickUp; 
		// Example: cellNum (2,3), cellSize (100,80), cellBorder (10,10) gives cellMax 6 and
		// pageSize (110*3-10, 90*2-10) = (320,170).
		cellMax = (int)(cellNum.x * cellNum.y);
		pageSize.x = (cellBorder.x + cellSize.x) * cellNum.y - cellBorder.x;
		pageSize.y = (cellBorder.y + cellSize.y) * cellNum.x - cellBorder.y;
		posList = new Vector2[cellMax];
		// posList must exist before RangePage, because NewCell reads slot positions from it.
		initPosList();
		RangePage();
		curPageIndex = 0;
		mPos = GetInputPos();
		offsetDirection = (FloatDirection.LeftRight == floatDirection) ? new Vector2(1, 0) : new Vector2(0, 1); 
	}
	
	// Update is called once per frame
	virtual public void Update ()
	{
		getPageBorder();
		// Everything below reads transform.GetChild(curPageIndex), so at least one page must
		// exist.
		if(transform.childCount == 0)
			return ;
		
		if(scrollState != ScrollState.Nothing){
			if(null != OnMovingEvent)
				OnMovingEvent.Call(new object[0]);
		}else{
			if(null != OnCompleteEvent)
				OnCompleteEvent.Call(new object[0]);
		}
		// The press state is updated first and then acted on, so a release is handled in the same
		// frame it is detected.
		UpdateMBtnState();
		DoMBtnAction();
		
		// Edge and grid checks wait until no press is active and no snap is running; otherwise
		// Divert would restart its tween every frame.
		if(MouseButtonState.Nothing == mBtnState && ScrollState.Diverting != scrollState){
			UpdateScrollState();
			DoScrollAction();
		}
		
		// Updated last so the next frame's delta spans exactly one frame of movement.
		mPos = GetInputPos();
	}
	
	virtual public void getPageBorder(){
		// scale is world units per screen pixel, as orthographicSize is half the view height in
		// world units.
		float scale = Camera.main.orthographicSize*2/Screen.height; 
		if(scale <= 1){
			pageBorder = (int)((Screen.width*scale - 800)/2); 
		}else{
			pageBorder = (int)((Screen.width-800 / scale)/2); 
		}
	}
	
	/// <summary>
	/// On release, Dragging becomes DragStop and ClickDown becomes ClickUp (a tap); on the next
	/// released frame either of them falls to Nothing.
	/// </summary>
	virtual public void UpdateMBtnState(){
		if(GetIsInputCanceled()){
			if(MouseButtonState.Dragging == mBtnState)
				mBtnState = MouseButtonState.DragStop;
			else if(MouseButtonState.ClickDown == mBtnState)
				mBtnState = MouseButtonState.ClickUp;
			else
				mBtnState = MouseButtonState.Nothing;
		}else{			
			if(MouseButtonState.ClickDown == mBtnState){
				// A press turns into a drag only after more than 10 units of movement along the
				// scroll axis; smaller moves still count as taps.
				if((FloatDirection.LeftRight == floatDirection && Mathf.Abs(mPos.x - GetInputPos().x) > 10) || (FloatDirection.UpDown == floatDirection && Mathf.Abs(mPos.y - GetInputPos().y) > 10)){			
					mBtnState = MouseButtonState.Dragging;
					scrollState = ScrollState.Dragging;
				}
			}
		}
	}
	
	virtual public void DoMBtnAction(){		
		// Movement since the previous frame; on the release frame it serves as the flick velocity.
		Vector2 posDelta = GetInputPosDelta();
		if(MouseButtonState.Dragging == mBtnState){
			Move(posDelta);
		}else if(MouseButtonState.ClickUp == mBtnState){
			return ;
		}else if(MouseButtonState.DragStop == mBtnState){
			// No movement on the release frame means a plain drop, so the pages snap into place;
			// movement along the scroll axis starts a float instead.
			if(0 == posDelta.x && 0 == posDelta.y && (ScrollState.Diverting != scrollState) ){
				Divert();
			}else if((0 != posDelta.x && FloatDirection.LeftRight == floatDirection) || (0 != posDelta.y && FloatDirection.UpDown == floatDirection)){
				DragFloat(posDelta);
			}
		}
	}
	
	/// <summary>
	/// Under ByPage a flick toward negative x or positive y goes to the next page and the opposite
	/// flick to the previous one. Other float types only get the Floating state here.
	/// </summary>
	virtual public void DragFloat(Vector2 delta){
		scrollState = ScrollState.Floating;
		if(FloatType.ByPage == floatType){
			if((FloatDirection.LeftRight == floatDirection && delta.x < 0) || (FloatDirection.UpDown == floatDirection && delta.y >0)){
				FloatByPage(true);
			}else if((FloatDirection.LeftRight == floatDirection && delta.x > 0) || (FloatDirection.UpDown == floatDirection && delta.y < 0)){
				FloatByPage(false);
			}else{
				// Eases the flick delta down to zero, calling Move on each update, then snaps
				// through OnCompleteDragFloat.
				Hash tweenArgs = new Hash();
				tweenArgs.Add("from", delta);
				tweenArgs.Add("to",new Vector2(0, 0));
				tweenArgs.Add("onupdate", "Move");
				tweenArgs.Add("oncomplete", "OnCompleteDragFloat");
				iTween.ValueTo(gameObject, tweenArgs);
			}
		}
	}
	virtual public void OnCompleteDragFloat(){
		scrollState = ScrollState.Diverting;
		Divert();
	}
	
	/// <summary>
	/// At the first or last page the pages snap back in place; otherwise every page moves by minus
	/// the target page's position, so the target lands at the origin. Example: with pages at x 0
	/// and 420, going forward moves both by -420.
	/// </summary>
	virtual public void FloatByPage(bool toNext){
		int _curPageIndex = GetCurPageIndex();
		if((toNext && (transform.childCount - 1) == _curPageIndex) || (false == toNext && 0 == curPageIndex)){
			Divert();
		}else{
			Transform curPage = transform.GetChild(_curPageIndex + ((toNext )? 1 : -1));
			for(int i = 0; i < transform.childCount; ++i){
				Hash tweenArgs = new Hash();
				tweenArgs.Add("x",-curPage.localPosition.x);
				tweenArgs.Add("y",-curPage.localPosition.y);
				tweenArgs.Add("time",0.6f);
				tweenArgs.Add("easeType",	"easeOutCubic");
				// The tween runs on each page object, so the completion callback has to be
				// directed back to this object; it runs once per page.
				tweenArgs.Add("onCompleteTarget", gameObject);
				tweenArgs.Add("onComplete", "OnCompleteDivert");
				iTween.MoveBy(transform.GetChild(i).gameObject, tweenArgs);
			}
		}
			
	}
	
	
	/// <summary>
	/// Reaching past the first or last page takes priority over cell misalignment, and misalignment
	/// is not checked while Floating.
	/// </summary>
	virtual public void UpdateScrollState(){
		if(IsMoveOut()){
			scrollState = ScrollState.MoveOut;
		}else if(ScrollState.Floating != scrollState && IsMoveOutUnit()){
			scrollState = ScrollState.MoveOutUnit;
		}
	}
	
	virtual public void DoScrollAction(){
		if(ScrollState.MoveOut == scrollState || ScrollState.MoveOutUnit == scrollState){
			Divert();
		}
	}
	
	/// <summary>
	/// Snaps the current page either fully to the origin (ByPage, or pushed past an end) or by the
	/// grid remainder from GetDivertOffset. The tween reports values from 0 to target, and
	/// OnUpdateDivert moves by the negative of each step.
	/// </summary>
	virtual public void Divert(){
		Transform curPage = transform.GetChild(curPageIndex);
		Vector2 target = new Vector2();
		if(FloatType.ByPage == floatType || ScrollState.MoveOut == scrollState){
			target = curPage.localPosition;
		}else{
			target = GetDivertOffset(curPage);
		}
		// Reset so the first step of this tween is measured from zero; a value left from an
		// earlier tween would cause a jump.
		divertDelta.Set(0, 0);
		
		Hash tweenArgs = new Hash();
		tweenArgs.Add("from", new Vector2(0, 0));
		tweenArgs.Add("to",target);
		tweenArgs.Add("easeType",	"easeOutQuint");
		tweenArgs.Add("onUpdate", "OnUpdateDivert");
		tweenArgs.Add("onComplete", "OnCompleteDivert");
		iTween.ValueTo(gameObject, tweenArgs);
		scrollState = ScrollState.Diverting;
	}
	
	private  Vector2 divertDelta = new Vector2(); 
	/// <summary>
	/// Moves by the change since the previous update. Example: page at x 150 and target 150;
	/// updates at 50 and then 150 move it by -50 and -100, ending at 0.
	/// </summary>
	virtual public void OnUpdateDivert(Vector2 v2){
		Vector2 delta = new Vector2(divertDelta.x - v2.x, divertDelta.y - v2.y);
		Move(delta);
		divertDelta = v2;
	}
	
	/// <summary>
	/// Returning to Nothing lets Update run the edge and grid checks again.
	/// </summary>
	virtual public void OnCompleteDivert(){
		UpdateCurChildIndex();
		scrollState = ScrollState.Nothing;
	}
	
	/// <summary>
	/// The remainder of the page position modulo the cell pitch keeps its sign, as C# % does. Past
	/// half a pitch it is replaced by the distance to the other grid line, on the scroll axis only.
	/// Example: pitch 110, x -80 gives remainder -80, then 110 - 80 = 30, and Divert moves by -30
	/// to -110; x -30 stays -30 and moves back to 0. The other axis is masked out in Move anyway.
	/// </summary>
	virtual public Vector2 GetDivertOffset(Transform child){
		Vector2 cellAndBorder = new Vector2(cellSize.x + cellBorder.x, cellSize.y + cellBorder.y);
		Vector2 positionRemainder = new Vector2(child.localPosition.x % cellAndBorder.x, child.localPosition.y % cellAndBorder.y);
		if(Mathf.Abs(positionRemainder.x) > cellAndBorder.x / 2 || Mathf.Abs(positionRemainder.y) > cellAndBorder.y / 2){
			float deltaX = (positionRemainder.x >= 0) ? positionRemainder.x - cellAndBorder.x: cellAndBorder.x + positionRemainder.x;
			float deltaY = (positionRemainder.y >= 0 )? positionRemainder.y - cellAndBorder.y: cellAndBorder.y + positionRemainder.y;
			if(FloatDirection.LeftRight == floatDirection)
				deltaY = 0;
			else
				deltaX = 0;
			positionRemainder.Set(deltaX, deltaY);
		}
		
		return positionRemainder;
	}
	
	virtual public bool IsMoveOut(){
		Transform curPage = transform.GetChild(curPageIndex);
		// The first page counts as moved out when it is past the origin on its start side, so it
		// is pulled back to the origin.
		if(0 == curPageIndex){
			if((curPage.localPosition.x > 0 && FloatDirection.LeftRight == floatDirection) || (curPage.localPosition.y < 0 && FloatDirection.UpDown == floatDirection)){
				return true;
			}
		}else if((transform.childCount - 1) == curPageIndex){
			if((curPage.localPosition.x < 0 && FloatDirection.LeftRight == floatDirection) || (curPage.localPosition.y > 0 && FloatDirection.UpDown == floatDirection)){
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Only ByCell layouts check alignment: true when the current page is off the cell grid on
	/// either axis.
	/// </summary>
	virtual public bool IsMoveOutUnit(){
		Transform curPage = transform.GetChild(curPageIndex);
		
		if(FloatType.ByCell == floatType){
			Vector2 offset = GetDivertOffset(curPage);
			if(0 != offset.x || 0 != offset.y)
				return true;
		}
		return false;
	}
	
	virtual public void Move(Vector2 deltaPos){
		
		// Every page moves together, so their spacing never changes.
		for(int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			Vector3 childPos = child.localPosition;
			childPos.x = childPos.x + deltaPos.x * offsetDirection.x;
			childPos.y = childPos.y + deltaPos.y * offsetDirection.y;
			child.localPosition = childPos;
		}
		UpdateCurChildIndex();
	}
	
	/// <summary>
	/// Steps at most one page per call, once the current page's centre is more than half a page
	/// from the origin. For UpDown the signs flip, because NewPage stacks pages downward. Example:
	/// pageSize.x 320 with the page at x -170 moves to the next page.
	/// </summary>
	virtual public void UpdateCurChildIndex(){
		Transform curPage = transform.GetChild(curPageIndex);
		int delta = 0;
		if(FloatDirection.LeftRight == floatDirection){
			if(curPage.localPosition.x < -pageSize.x / 2 ){
				delta = 1;
			}else if(curPage.localPosition.x > pageSize.x / 2 ){
				delta = -1;
			}
		}else if(FloatDirection.UpDown == floatDirection){
			if(curPage.localPosition.y < -pageSize.y / 2 ){
				delta = -1;
			}else if(curPage.localPosition.y > pageSize.y / 2 ){
				delta = 1;
			}
		}
		
		curPageIndex = curPageIndex + delta;
		curPageIndex = (curPageIndex >= 0)? ((curPageIndex < transform.childCount)? curPageIndex : (transform.childCount - 1)): 0;
	}
	
	/// <summary>
	/// Desktop uses the adjusted mouse position; a handheld without touches keeps mPos; other
	/// device types give the zero vector.
	/// </summary>
	virtual public Vector3 GetInputPos(){
		Vector3 m = new Vector3();
		if(DeviceType.Handheld == SystemInfo.deviceType)
		{
			return (Input.touches.Length > 0)? PelrotoUtilty.adjustMouse(Input.mousePosition) : mPos;
		}else if(DeviceType.Desktop == SystemInfo.deviceType){
			return PelrotoUtilty.adjustMouse(Input.mousePosition);
		}else{
			return m;
		}
	}
	
	/// <summary>
	/// Current position minus mPos; on other device types the current position stays zero, so the
	/// result is -mPos.
	/// </summary>
	virtual public Vector2 GetInputPosDelta(){
		Vector2 pos = new Vector2();
		if(DeviceType.Handheld == SystemInfo.deviceType)
			pos = (Vector2)PelrotoUtilty.adjustMouse(Input.mousePosition);
		else if(DeviceType.Desktop == SystemInfo.deviceType)
			pos = (Vector2)PelrotoUtilty.adjustMouse(Input.mousePosition);
		return new Vector2(pos.x - mPos.x, pos.y - mPos.y);
	}
	
	/// <summary>
	/// Desktop: the left button is neither held nor just pressed. Otherwise: no touches, or the
	/// first touch ended or was cancelled.
	/// </summary>
	virtual public bool GetIsInputCanceled(){
		if(DeviceType.Desktop == SystemInfo.deviceType){
			return (!(Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)));
		}else{		
			return 0 == Input.touchCount || TouchPhase.Canceled == Input.touches[0].phase || TouchPhase.Ended == Input.touches[0].phase;
		}
	}
	
	/// <summary>
	/// Same steps as ClickDown, without a button argument.
	/// </summary>
	virtual public void BpackClickDown(){
		mPos = GetInputPos();
		StopTweens();
		scrollState = ScrollState.Nothing;
		if(MouseButtonState.Nothing == mBtnState)
			mBtnState = MouseButtonState.ClickDown;
	}
	
	virtual public void ClickDown(object button){
		mPos = GetInputPos();
		// Stopping tweens lets a press grab the pages where they are, mid-snap or mid-float; a new
		// press starts only from Nothing.
		StopTweens();
		scrollState = ScrollState.Nothing;
		if(MouseButtonState.Nothing == mBtnState)
			mBtnState = MouseButtonState.ClickDown;
	}
	
	virtual public void ClickUp(object button){
		// Only a tap reaches ClickUp; a drag ends as DragStop and reports no click. A -1 from
		// either hit test means nothing was hit.
		if(MouseButtonState.ClickUp == mBtnState){
			mBtnState = MouseButtonState.Nothing;
			if(null != OnClickEvent){
				int page = GetSelectedPage();
				int cell = (-1 == page) ? -1 : (int)GetSelectedCell(page);
				if(-1 != cell ){
					OnClickEvent.Call(new object[]{transform.GetChild(page).GetChild(cell)});
				}
					
			}
				
		}
	}
	
	/// <summary>
	/// Stops both the Divert value tween on this object and the MoveBy tweens on each page.
	/// </summary>
	virtual public void StopTweens(){
		iTween.Stop(gameObject);
		for(int i = 0; i < transform.childCount; ++i)
			iTween.Stop(transform.GetChild(i).gameObject);
	}
	
	/// <summary>
	/// The input is moved into this object's space by subtracting its world position. The page
	/// index is estimated from the distance to the current page's left (or top) edge divided by
	/// page size plus pageBorder, then confirmed by IsSelectedPage. Example: pageSize.x 320,
	/// pageBorder 90, page 0 at 0: input x 300 gives (300+160)/410 = 1.12, so index 1.
	/// </summary>
	virtual public int GetSelectedPage(){
		Vector3 mPos = GetInputPos();
		mPos.Set(mPos.x - transform.position.x, mPos.y - transform.position.y, 0);
		Transform curPage = transform.GetChild(curPageIndex);
		int index = -1;
		if(FloatDirection.LeftRight == floatDirection){
			float left = curPage.localPosition.x - pageSize.x/2;
			index = (int)(curPageIndex + (mPos.x - left) / (pageSize.x + pageBorder));
		}else{
			float top = curPage.localPosition.y + pageSize.y / 2;
			index = (int)(curPageIndex + (top - mPos.y) / (pageSize.y + pageBorder));
		}
		return ((index >= 0) && (index < transform.childCount)) ? ((IsSelectedPage(mPos, index) )? index : -1) : -1;
	}
	
	/// <summary>
	/// Row and column come from the offset to the page's top-left corner divided by the cell pitch,
	/// and the index is column + row * columns, plus one for the line slot. The point must also
	/// fall inside that cell's own rectangle, so the borders between cells hit nothing. Example:
	/// pitch (110,90), 3 columns, offset (230,95) gives index 2 + 1*3 = 5.
	/// </summary>
	virtual public float GetSelectedCell(int pageIndex){
		Vector3 mPos = GetInputPos();
		mPos.Set(mPos.x - transform.position.x, mPos.y - transform.position.y, 0);
		Transform curPage = transform.GetChild(pageIndex);
		Vector2 topleft = new Vector2(curPage.transform.localPosition.x - pageSize.x / 2, curPage.transform.localPosition.y + pageSize.y / 2);
		Vector2 delta = new Vector2(mPos.x - topleft.x, topleft.y - mPos.y);
		int intx = (int)(delta.x / (cellSize.x + cellBorder.x));
		int inty = (int)(delta.y / (cellSize.y + cellBorder.y));
		float cellIndex = intx + inty * cellNum.y + (_isAddline ? 1 : 0);
		if(cellIndex < (_isAddline ? 1 : 0) || cellIndex >= curPage.childCount)
			return -1;
		
		Transform curCell = curPage.GetChild((int)cellIndex);
		// Converted to page-local coordinates to compare with the cell's localPosition.
		mPos = mPos - curPage.localPosition;
		return (mPos.x > (curCell.localPosition.x - cellSize.x / 2) && mPos.x < (curCell.localPosition.x + cellSize.x / 2) && mPos.y > (curCell.localPosition.y - cellSize.y / 2) && mPos.y < (curCell.localPosition.y + cellSize.y / 2))? cellIndex : -1;
	}
	
	virtual public bool IsSelectedPage(Vector3 mPos, int pageIndex){
		Transform curPage = transform.GetChild(pageIndex);
		// Strict bounds, so a point exactly on a page edge selects nothing.
		return (mPos.x < (curPage.localPosition.x + pageSize.x / 2) && mPos.x > (curPage.localPosition.x - pageSize.x / 2) && mPos.y < (curPage.localPosition.y + pageSize.y / 2) && mPos.y > (curPage.localPosition.y - pageSize.y / 2));	
	}

	/// <summary>
	/// inter is the unit step within a line and exter the step between lines; the first slot is at
	/// the page corner they point away from.
	/// </summary>
	virtual public void initPosList(){
		posList = new Vector2[cellMax];
		Vector2 offset = new Vector2();
		Vector2 inter = new Vector2();
		Vector2 exter = new Vector2();
		switch(increaseOrder1){
		case IncreaseOrder.LeftToRight:
			inter.x = 1;
			break;
		case IncreaseOrder.RightToLeft:
			inter.x = -1;
			break;
		case IncreaseOrder.TopToBottom:
			inter.y = -1;
			break;
		case IncreaseOrder.BottomToTop:
			inter.y = 1;
			break;
		default :
			break;
		}
		switch(increaseOrder2){
		case IncreaseOrder.LeftToRight:
			exter.x = 1;
			break;
		case IncreaseOrder.RightToLeft:
			exter.x = -1;
			break;
		case IncreaseOrder.TopToBottom:
			exter.y = -1;
			break;
		case IncreaseOrder.BottomToTop:
			exter.y = 1;
			break;
		default :
			break;
		}
		
		// Example: LeftToRight then TopToBottom, pageSize (320,170), cellSize (100,80) gives the
		// start (-110, 45), which is the top-left cell centre.
		offset.Set((-pageSize.x / 2 + cellSize.x / 2) * (inter.x + exter.x), (-pageSize.y / 2 + cellSize.y / 2) * (inter.y + exter.y));
		
		Vector2 begenPos = offset;
		for(int i = 0; i < cellMax; ++i){
			posList[i].Set(begenPos.x, begenPos.y);
			begenPos.x = begenPos.x + (cellSize.x + cellBorder.x) * inter.x;
			begenPos.y = begenPos.y + (cellSize.y + cellBorder.y) * inter.y;
			// After each full line the outer axis moves one pitch and the inner axis resets. A
			// horizontal outer step wraps every cellNum.x cells and a vertical one every
			// cellNum.y; with 3 columns x runs -110, 0, 110, then y drops to -45.
			if(exter.x != 0 && (i + 1) % cellNum.x == 0){
				begenPos.x = begenPos.x + (cellSize.x + cellBorder.x) * exter.x;
				begenPos.y = offset.y;
			}else if(exter.y != 0 && (i + 1 ) % cellNum.y == 0){
				begenPos.y = begenPos.y + (cellSize.y + cellBorder.y) * exter.y;
				begenPos.x = offset.x;
			}
		}
	}
	
	virtual public void RangePage(){
		// The page count is the child count divided by cellMax and rounded up, so cellMax must be
		// non-zero.
		int pageNum = transform.childCount % cellMax != 0? transform.childCount / cellMax + 1: transform.childCount / cellMax ;
		int i = 0, j = 0;
		for(i = 0; i < pageNum; ++i){
			// New pages go last and placed cells leave this transform, so childCount - i is the
			// count of children still unplaced and GetChild(0) is always the next one. Example: 7
			// children and cellMax 6 leave 1 cell for page 1.
			int child = (i + 1 == pageNum)? ((transform.childCount - i) % cellMax) : cellMax;
			if(child == 0)
				child = cellMax;
			Transform tempPage = NewPage(i, false);
			for(j = 0; j < child; ++j){
				Transform _child = transform.GetChild(0);
				NewCell(_child, tempPage, j);
			}
		}
	}
	
	virtual public Transform NewPage(int index, bool appendLastCell){
		// Pages go right for LeftRight and downward for UpDown, one page size plus cellBorder plus
		// pageBorder apart.
		Vector2 offsetDir = (FloatDirection.LeftRight == floatDirection) ? new Vector2(1, 0) : new Vector2(0, -1); 
		Transform package = new GameObject().transform;
		package.parent = transform; 
		Vector3 pagePos = package.localPosition;
		pagePos.x = offsetDir.x * (pageSize.x + cellBorder.x + pageBorder);
		pagePos.y = offsetDir.y * (pageSize.y + cellBorder.y + pageBorder);
		
		
		if(true == appendLastCell){
			// The new page is already last, so childCount - 2 is the page before it; the new page
			// goes one stride past it. Example: stride 420 and previous page at -420 place the new
			// page at 0. Abs keeps the previous y sign.
			Transform lastChild = transform.GetChild(transform.childCount - 2).transform;
			pagePos.x = pagePos.x + offsetDir.x * lastChild.localPosition.x;
			pagePos.y = pagePos.y + Mathf.Abs(offsetDir.y) * lastChild.localPosition.y;
		}else{
			pagePos.x = pagePos.x * index;
			pagePos.y = pagePos.y * index; 
		}
		package.localPosition = pagePos;
		
		//添加一个line
		if(_isAddline){
			// The instantiated object takes the page's world position with world z -1, then
			// becomes the page's first child, which is why slots shift by one.
			GameObject temp = (GameObject)Resources.Load("pelrotoPrefab/line");
			GameObject obj = (GameObject)Instantiate(temp);
			obj.transform.position = package.transform.position;
			Vector3 linePos = obj.transform.position;
			linePos.z = -1;
			obj.transform.position = linePos;
			obj.transform.parent = package.transform;
		}
		
		return package;
	}
	
	virtual public void NewCell(Transform child, Transform page, int posIndex){
		// Slot 0 of the page's children is the line object, so the cell slot is one lower.
		if (_isAddline)
			posIndex --;
		
		child.parent = page;
		Vector3 cellPos = child.localPosition;
		cellPos.x = posList[posIndex].x;
		cellPos.y = posList[posIndex].y;
		child.localPosition = cellPos;
	}
	
	virtual public int GetCurPageIndex(){
		return curPageIndex;
	}
}
