/*
 * Each frame, fills the attached dialog with the player's neutrality countdown. At home, IDLE
 * leaves the text as it is, NEUTRAL gives the cancel sentence and any other state gives the frozen
 * sentence. Away from home, only NEUTRAL gives text; otherwise setContent receives null.
 */
using System;

using UnityEngine;

[System.Serializable]
public class OpenNeutralDlg : MonoBehaviour
{
	public CommonDlg commonDlg;
	
	public virtual void  Start (){
	}
	
	public virtual void  Update (){
		if( commonDlg )
		{
			bool _inHome = true;
			
			NeutralState _state = Game.instance.myNation.s_owner.neutral;
			string _leftTimeString = _state.leftTimeString;
			string _s = null;
			if( _inHome == Game.instance.atHome() )
			{
				// stay at home
				if( NeutralState.STATE.IDLE == _state.s_state )
					return;
				else if( NeutralState.STATE.NEUTRAL == _state.s_state )
					_s = String.Format( Localization.instance.Get("cancel_neutrality_sentence"), _leftTimeString );
				else
					_s = String.Format( Localization.instance.Get("frozen_state_sentence"), _leftTimeString );
			}else
			{
				// at other's base
				if( NeutralState.STATE.NEUTRAL == Game.instance.myNation.s_owner.neutral.s_state )
					_s = String.Format( Localization.instance.Get("cancel_neutrality_sentence2"), _leftTimeString );
			}
			
			commonDlg.setContent(_s);
		}
	}
}
