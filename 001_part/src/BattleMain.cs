/*
 * Sets up a battle scene. Start records the static instance, plays battle music, flags the game as
 * returning from battle and starts delayedStart by name. After 0.01 s that coroutine loads the
 * BattleManager and moves the tutorial to step 15. showResult destroys the bottom board and shows
 * a BattleEndDlg built from Resources with the result data.
 */
using UnityScript.Lang;
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class BattleMain : MonoBehaviour
{
    [NonSerialized]
    public static BattleMain instance;

    public BattleBottomBoard bottomBoard;

    public virtual new void Start()
    {
        instance = this;
        StartCoroutine("delayedStart");
        SoundManager.getInstance().playMusic(SoundManager.Musics.BATTLE_MUSIC);
        Game.instance.isReturnFromBattle = true;
    }

    public virtual IEnumerator delayedStart()
    {
        yield return new WaitForSeconds(0.01f);
        BattleManager.findInstance().load();
        TotrialCenter.instance.goToStep15();
    }

    public virtual void showResult(BattleResult br)
    {
        bottomBoard.destroy();
        GameObject original = (GameObject)Resources.Load("BattleEndDlg");
        BattleEndDlg battleEndDlg = (BattleEndDlg)(object)((GameObject)Object.Instantiate(original)).GetComponent("BattleEndDlg");
        battleEndDlg.setData(br);
        battleEndDlg.show();
    }

    public virtual void Main()
    {
    }
}
