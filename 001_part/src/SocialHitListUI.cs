using System.Collections.Generic;
using UnityEngine;

// The hit-list tab of SocialDlg: the players the player occupies; loot takes a tax while loots are left.
public class SocialHitListUI : SocialListUI
{
	public override List<Player> getPlayers()
	{
		return SocialManager.instance.getHitlist();
	}

	public virtual void onLootBtn()
	{
		if (null == curPlayer || curPlayer.loots <= 0 || "00:00:00" != curPlayer.getLeftTime())
			return;
		HTTPHelper.instance.loot(curPlayer);
	}
}
