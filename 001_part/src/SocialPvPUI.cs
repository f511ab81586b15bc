using System.Collections.Generic;
using UnityEngine;

// The PvP tab of SocialDlg: attack fights the army SocialBottomBar made for the centred player.
public class SocialPvPUI : SocialListUI
{
	public override List<Player> getPlayers()
	{
		return SocialManager.instance.getPvPCandidate();
	}

	public virtual void onAttackBtn()
	{
		if (null == curPlayer || null == curPlayer.pvpContext)
			return;
		Game.instance.attackContext = curPlayer.pvpContext;
		LoadingManager.LoadLevel("Battle");
	}
}
