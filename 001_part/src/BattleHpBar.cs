/*
 * Drives a battle HP bar with a unit icon, an "hp/max" label and a unit count. init stores the
 * maximum HP and the unit. Later setCurrentHp calls reuse that maximum. Each update compares
 * against the previously shown HP to pop a damage label, then resizes the bar.
 */
using UnityEngine;

public class BattleHpBar : MonoBehaviour {
	
	public tk2dSlicedSprite hpBar;
	public SpriteText text;
	public tk2dSprite icon;
	public SpriteText textCount;
	private int _maxHp;
	private int _Hp;
	private FightUnit _unit;
	
	[System.NonSerialized]
	public static BattleHpBar instance = null;
	
	public static BattleHpBar getInstance() {
		return instance;
	}
	
    public void init(string iconName,int Hp , int maxHp, FightUnit unit, int fuTotalCount) {
		icon.spriteId = icon.GetSpriteIdByName(iconName);
		_maxHp = maxHp;
		_unit = unit;
 		setValue(Hp, maxHp, fuTotalCount);
    }
    
    public void setCurrentHp(int Hp, int count) {
        setValue(Hp, _maxHp, count);
    }
    
    private void setValue(int Hp, int maxHp, int count) {
    	// Only a drop from the last shown value spawns a floating label, carrying the difference,
    	// for example 120 to 90 shows 30.
    	if(_Hp > Hp ) {
    		HPBarAmountLabel.show(_Hp - Hp, gameObject.transform.position);
    	}
		_Hp = Mathf.Max(Hp, 0);
		text.Text = _Hp + "/" + maxHp;
		float displayHp = Mathf.Max(0,_Hp);
		// Bar width scales to 167 at full HP; 50 of 200 gives 0.25 of 167, about 41.75.
		float cw = Mathf.Lerp(0, 167, displayHp / maxHp);
		hpBar.dimensions = new Vector2(cw,hpBar.dimensions.y);//改变尺寸
		setCount(count);
    }
    
    private void setCount(int count) {
    	textCount.Text = "" + count;
    } 
    
    public void changeIcon(string iconName) {
    	icon.spriteId = icon.GetSpriteIdByName(iconName);
    	// The "red" and "green" icons keep normal scale; every other icon is drawn at 1.3 times
    	// size.
    	if(iconName == "red" || iconName == "green") {
    	   icon.gameObject.transform.localScale = new Vector3(1,1,1);
    	}else {
			icon.gameObject.transform.localScale = new Vector3(1.3f,1.3f,1.3f);
    	}
    }
	
	public void Main () {
	}
}
