using UnityEngine;

public class SocialFriendsUI : MonoBehaviour
{
	public ZalsarioScroll scrollView;
	public Player curPlayer;

	public virtual void onVisitBtn()
	{
	}

	public virtual void initScrollView()
	{
	}

	public virtual void refreshScrollView()
	{
	}
}
