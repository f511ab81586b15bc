/*
 * Two battle state-machine states that react to Hashtable input messages whose "t" key names the
 * event. The init state creates the enemy on entry and then always asks to move to the selection
 * state. The selection state shows the selection UI while active and never requests a transition
 * itself. Both states record the panel name from "panelChanged" messages, and the selection state
 * uses that name to decide whether a clicked player unit goes back to the lineup or assist picker.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BattleStateInit : BattleBaseState
{
    public BattleStateInit (string n, BattleSession owner) : base(n, owner)
    {
    }
    
    public override void onEnter ()
    {
        base.onEnter();
        Log.Debug("[BattleSession] enter battle init state");
        
        owner_.createEnemy();
    }
    
    public override string checkCondition()
    {
        return BATTLE_STATE_SELECTION;
    }
    
    public override void input (Hashtable d)
    {
        // object.Equals compares the value without calling a method on it, so a message without a
        // "t" key (which the Hashtable returns as null) is ignored rather than throwing.
        if (object.Equals(d["t"], "panelChanged")) {
            curPanel = (string)d["panelName"];
        }
    }
    
}


[System.Serializable]
public class BattleStateSelection : BattleBaseState
{
    public BattleStateSelection (string n, BattleSession owner) : base(n, owner)
    {
    }
    
    public override void onEnter ()
    {
        base.onEnter();
        Log.Debug(" - enter selection state : show UI");
        
        owner_.mgr.showSelectionUI(true);
    }
    
    public override string checkCondition()
    {
        // Returning null means no transition, so this state stays active until something outside
        // it changes state.
        return null;
    }
    
    public override void input (Hashtable d)
    {
        bool TRUE = true;
        string t = (string)d["t"];
        if (t=="UnitSelected") 
        {
            // gather data
            BattleUnitRender rt = (BattleUnitRender)d["u"];
            FightUnit ft = rt.unit;
            
            Log.Debug("isPlayer : "+ ft.isPlayer+", curPanel : "+curPanel);
            
            // just handle player's pos : lineup and assist
            if (ft.isPlayer==TRUE && curPanel!="scenePanel")
            {
                
                // Non-assist units are removed only on the lineup panel and assist units only on
                // the assist panel, so a click on the wrong panel does nothing.
                if (ft.isAssist==false && curPanel=="lineupPanel"){
                    
                    owner_.mgr.freePositionIndex(0,rt.gameObject);
                    owner_.mgr.removeUnitFromSession(rt);
                    
                    UnitSelectionUI select = (UnitSelectionUI)owner_.mgr.selectionUI.GetComponent("UnitSelectionUI");
                    select.placeBack(ft.s_typeID, rt._fuTotalCount);
                    // The assist panel's OK button stays disabled while the lineup picker reports
                    // it is blank.
                    owner_.mgr.assistSelectionUI.setOkBtnEnable(select.isBlank ? false : true);
                    
                }else if(ft.isAssist==TRUE &&curPanel=="assistPanel"){
                    
                    owner_.mgr.freePositionIndex(0,rt.gameObject);
                    owner_.mgr.removeUnitFromSession(rt);
                    
                    ((UnitSelectionUI)owner_.mgr.assistSelectionUI).placeBack(ft.s_typeID,rt._fuTotalCount);
                }
            }
        }
        else if (t=="panelChanged")
        {
            curPanel = (string)d["panelName"];
        }
    }
    
    public override void onExit ()
    {
        owner_.mgr.showSelectionUI(false);
    }
    
}
