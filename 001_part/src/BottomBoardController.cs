/*
 * Handles the return from the unit-purchase dialog during unit selection. onBpackDlgCallBack
 * clears the purchase flag, destroys the top bar and slides the back button in. It then resets
 * UnitSelectionUI and restores its unit limit. The back button moves between x 1076 (visible) and
 * x 1200 (off screen).
 */
using UnityEngine;
using System.Collections;

public class BottomBoardController : MonoBehaviour {
	
	public GameObject top;
	public BpackDlg bpackDlg;
	public tk2dButton btnBack;
	public GameObject _btnBack;
	private int fuLimit;
	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update() {
	
	}
	
	public virtual void onBuyUnitsBtn() {
    }
	
	public virtual void onBpackDlgCallBack(){
		BpackDlg.buyfuDirty_battle = false;
		if(top!=null) Destroy(top);
		showBackBtn();
		
		// The unit limit is saved before onReset and written back after it, so it survives the
		// reset.
		fuLimit = UnitSelectionUI.getInstance().fuLimit;
		UnitSelectionUI.getInstance().onReset();
		// OK is re-enabled only when units remain placed after the reset.
		if (UnitSelectionUI.getInstance().puttedUnit.Count > 0) UnitSelectionUI.getInstance().btnOk.setDisabled(false, true);
        UnitSelectionUI.getInstance().fuLimit = fuLimit;
	}
	
	 public virtual void showBackBtn()
    {
        iTween.MoveTo(_btnBack, new Hashtable { { "x", 1076 }, { "time", 0.5f } }); 
    }

    public virtual void hideBackBtn()
    {
        iTween.MoveTo(_btnBack, new Hashtable { { "x", 1200 }, { "time", 0.5f } }); 
    }
    
	public void Main () {
	
	}
}
