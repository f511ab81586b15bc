/*
 * Subclasses supply the player list by overriding getPlayers, and the button handlers act on
 * curPlayer. initScrollView adds one cell per non-null player and then syncs curPlayer with the
 * centred cell. refreshScrollView clears the scroll and runs initScrollView again.
 */
using System.Collections.Generic;
using UnityEngine;

// A tab of SocialDlg: one SocialCell (Resources "SocialCell") per player on its scroll; curPlayer follows the centred cell.
public class SocialListUI : MonoBehaviour
{
	public ZalsarioScroll scrollView;
	public Player curPlayer;

	public virtual List<Player> getPlayers()
	{
		return new List<Player>();
	}

	public virtual void initScrollView()
	{
		GameObject template = (GameObject)Resources.Load("SocialCell");
		foreach (Player player in getPlayers())
		{
			if (null == player)
				continue;
			GameObject go = (GameObject)Object.Instantiate(template);
			((SocialCell)go.GetComponent("SocialCell")).setData(player);
			scrollView.AddCell(go);
		}
		// curPlayer is set from the current index before the change callback is wired, so it is
		// right even if no scroll event follows.
		onCellChanged(scrollView.GetCurIndex());
		scrollView.cellChangedEvent = new BooCallable(onCellChanged);
	}

	public virtual void refreshScrollView()
	{
		scrollView.Clear();
		initScrollView();
	}

	public virtual void onCellChanged(int index)
	{
		// An index outside the cells, such as -1 on an empty scroll, gives a null curPlayer, and
		// every button handler then returns early.
		curPlayer = index < 0 || index >= scrollView.GetChildCount() ? null : ((SocialCell)scrollView.GetCellByIndex(index).gameObject.GetComponent("SocialCell")).player;
	}

	public virtual void onVisitBtn()
	{
		// Players still at the invite or pending stage cannot be visited.
		if (null == curPlayer || "invite" == curPlayer.stateFriend || "pending" == curPlayer.stateFriend)
			return;
		HomeMain.instance.visitPlayer(curPlayer);
		NotificationCenter.DefaultCenter.PostNotification(null, "hideSocialDlg");
	}
}
