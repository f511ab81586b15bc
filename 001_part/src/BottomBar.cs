/*
 * Drives a bottom information bar with left and middle texts, a cost table and two upgrade
 * production cells. Its methods fade the parts it holds, resize the middle panel and fill texts
 * and costs. It can also create, once, a "NONE" label parented to the bar.
 */
using UnityEngine;

using Boo.Lang;

using Boo.Lang.Runtime;





[System.Serializable]
public class BottomBar : MonoBehaviour
{
	public SpriteText leftText;

	public SpriteText midText;

	public CostTable costTable;

	public tk2dSlicedSprite midBottom;

	public UpProductionCell leftCell;

	public UpProductionCell rightCell;

	private SpriteText noneText;

	/// <summary>
	/// Each part is checked for null, so bars missing some parts can still fade; noneText exists
	/// only after showNoneText.
	/// </summary>
	public virtual void UpdateBottomBarAlpha(float percent)
	{
		if (leftText != null)
		{
			PelrotoUtilty.setTextAlpha(leftText, percent);
		}
		if (midText != null)
		{
			PelrotoUtilty.setTextAlpha(midText, percent);
		}
		if (costTable != null)
		{
			costTable.setAlpha(percent);
		}
		if (noneText != null)
		{
			PelrotoUtilty.setTextAlpha(noneText, percent);
		}
	}

	public virtual void setHighMidBottom()
	{
		midBottom.dimensions = new Vector2(249f, 194f);
		midText.gameObject.transform.localPosition = new Vector3(0f, -100f, -1f);
	}

	/// <summary>
	/// The sizes arrive boxed and are unboxed to float; the middle text sits higher than in
	/// setHighMidBottom (y -65 instead of -100).
	/// </summary>
	public virtual void setShortMidBottom(object x, object y)
	{
		midBottom.dimensions = new Vector2(RuntimeServices.UnboxSingle(x), RuntimeServices.UnboxSingle(y));
		midText.gameObject.transform.localPosition = new Vector3(0f, -65f, -1f);
	}

	public virtual void updateBottomBar(string leftInfo, string midInfo, CommonCostDef cost)
	{
		leftText.Text = leftInfo;
		midText.Text = midInfo;
		costTable.showTable(cost);
	}

	public virtual void setUpgradeUIBottomBar(BuildingLevelDef levDef)
	{
		costTable.showUpgradeUITable(levDef.cost, levDef.condition);
		// Uses the last two entries of orderIDs, the second-to-last for the left cell and the last
		// for the right.
		leftCell.setData(Definations.instance.getResOrderDef(levDef.orderIDs[levDef.orderIDs.Length - 2]));
		rightCell.setData(Definations.instance.getResOrderDef(levDef.orderIDs[levDef.orderIDs.Length - 1]));
	}

	public virtual void showNoneText()
	{
		// The label is built only once; later calls leave it as is.
		if (noneText == null)
		{
			GameObject gameObject = (GameObject)Resources.Load("EffectLabel");
			GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject);
			noneText = (SpriteText)(object)gameObject2.GetComponent("SpriteText");
			noneText.Text = "NONE";
			// The color is given as 0–255 components, each divided by 255.
			noneText.color = new Color(41f/(float)255, 26f/(float)255, 18f/(float)255);
			noneText.forceUpdate();
			UnityEngine.Transform parent = transform;
			noneText.gameObject.transform.parent = parent;
			noneText.gameObject.transform.localPosition = new Vector3(322f, 46f, -1f);
		}
	}

	public virtual void Main()
	{
	}
}
