using UnityEngine;

public class SocialPvPUI : MonoBehaviour
{
	public ZalsarioScroll scrollView;

	public virtual void initScrollView()
	{
	}

	public virtual void refreshScrollView()
	{
	}
}
