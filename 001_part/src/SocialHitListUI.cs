using UnityEngine;

public class SocialHitListUI : MonoBehaviour
{
	public ZalsarioScroll scrollView;

	public virtual void initScrollView()
	{
	}

	public virtual void refreshScrollView()
	{
	}
}
