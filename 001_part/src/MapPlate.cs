using UnityEngine;

/// <summary>
/// A season's plate on the campaign map (MAP_1 is season 0): a tap starts its next campaign battle.
/// </summary>
[System.Serializable]
public class MapPlate : MonoBehaviour
{
	public virtual void mapPlateClicked()
	{
		Season se = PveMap.instance.getSeasonByID(int.Parse(name.Substring(4)) - 1);
		int ep = Mathf.Min(se.done + 1, se.defs.Count - 1);
		CampainDef cp = se.defs[ep];
		AttackContext ac = new AttackContext();
		ac.purpose = AttackContext.PURPOSE.PVE;
		ac.se = se;
		ac.ep = ep;
		ac.cpDef = cp;
		ac.fuContexts = cp.fuContexts;
		ac.pveBonus = cp.bonus;
		ac.enemy = new Player();
		Game.instance.attackContext = ac;
		LoadingManager.LoadLevel("Battle");
	}
}
