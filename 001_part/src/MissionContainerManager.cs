/*
 * Keeps one shared list of mission containers and sends every mission change to all of them. The
 * manager is created on first use, and registrants arriving after MissionManager is ready are
 * initialised at once. Each broadcast walks the list from last to first and skips entries that are
 * not IMissionContainer. Walking backwards means a container that removes itself during the call
 * does not make the loop skip another one.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class MissionContainerManager {
	[System.NonSerialized]
	private static MissionContainerManager instance;

	private UnityScript.Lang.Array IMC_Array;
	
	public MissionContainerManager () {
		IMC_Array = new UnityScript.Lang.Array();
	}
	
	public static MissionContainerManager getInstance(){
		if(null==instance)
			instance = new MissionContainerManager();
		return instance;
	}
	
	public virtual void  AddContainer (IMissionContainer imc){
		IMC_Array.Push(imc);
		// Late registrants get Init right away; earlier ones wait for InitContainer.
		if(true==MissionManager.getInstance().isInited) imc.Init();
	}
	
	public virtual void  RemoveContainer (IMissionContainer imc){
		IMC_Array.Remove(imc);
	}
	
	public virtual void  InitContainer (){
		for(var i = IMC_Array.length - 1 ; i >= 0 ; i-- ){
			var imc = IMC_Array[i] as IMissionContainer;
			if(null==imc){ continue; }
			imc.Init();
		}
	}
	
	public virtual void  AddMission (Mission _mis){
		for(var i = IMC_Array.length - 1 ; i >= 0 ; i-- ){
			var imc = IMC_Array[i] as IMissionContainer;
			if(null==imc){ continue; }
			imc.AddOne(_mis);
		}
	}
	
	public virtual void  RemoveMission (Mission _mis){
		for(var i = IMC_Array.length - 1 ; i >= 0 ; i-- ){
			var imc = IMC_Array[i] as IMissionContainer;
			if(null==imc){ continue; }
			imc.DeletateOne(_mis);
		}
	}
	
	public virtual void  MarkFinishMission (Mission _mis){
		for(var i = IMC_Array.length - 1 ; i >= 0 ; i-- ){
			var imc = IMC_Array[i] as IMissionContainer;
			if(null==imc){ continue; }
			imc.MarkFinish(_mis);
		}
	}

	public virtual void  MarkIsNew (int cellIndex, bool isNew){
		for(var i = IMC_Array.length - 1 ; i >= 0 ; i-- ){
			var imc = IMC_Array[i] as IMissionContainer;
			if(null==imc){ continue; }
			imc.MarkIsNew(cellIndex, isNew );
		}
	}
}
