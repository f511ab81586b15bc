/*
 * Lists SocialManager's friends. Confirm and reject act only on a player whose stateFriend is
 * "invite", and remove acts only on "friend"; any other player leaves the buttons without effect.
 * Each action sends the request through HTTPHelper, updates SocialManager's collections locally
 * and posts refreshFriendScroll so the list is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

// The friends tab of SocialDlg: invites, the government friend, friends, pending invites.
public class SocialFriendsUI : SocialListUI
{
	public override List<Player> getPlayers()
	{
		return SocialManager.instance.getFriends();
	}

	public virtual void onConfirmBtn()
	{
		if (null == curPlayer || "invite" != curPlayer.stateFriend)
			return;
		HTTPHelper.instance.confirmFriend(curPlayer);
		SocialManager.instance.Add(curPlayer, "friend");
		// Each confirmed invite counts toward the AddFriend mission.
		MissionManager.getInstance().Process("AddFriend");
		NotificationCenter.DefaultCenter.PostNotification(null, "refreshFriendScroll");
	}

	public virtual void onRejectBtn()
	{
		if (null == curPlayer || "invite" != curPlayer.stateFriend)
			return;
		HTTPHelper.instance.rejectFriend(curPlayer);
		SocialManager.instance.removePlayerFromAllCollections(curPlayer);
		NotificationCenter.DefaultCenter.PostNotification(null, "refreshFriendScroll");
	}

	public virtual void onRemoveBtn()
	{
		if (null == curPlayer || "friend" != curPlayer.stateFriend)
			return;
		HTTPHelper.instance.removeFriend(curPlayer);
		SocialManager.instance.removePlayerFromAllCollections(curPlayer);
		NotificationCenter.DefaultCenter.PostNotification(null, "refreshFriendScroll");
	}
}
