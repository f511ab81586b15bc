using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a battle is about: its purpose, the enemy and its units, the land fought over, the stage
/// and the bonus, and its result.
/// </summary>
public class AttackContext
{
    /// <summary>
    /// Names some callers use for the same purpose share its value: AUTORETAKE is
    /// RECAPTURE, PVE is PVE_BOSS, PVP_DEFENSE (the daily PvP fight) is DAILY_BATTLE.
    /// </summary>
    public enum PURPOSE
    {
        RAID, REVENGE, RECAPTURE, PVE_BOSS, DAILY_BATTLE, BATTLE_FOR_WISH, CHALLENGE_PIRATE,
        NORMAL_BATTLE, DEFEND, PVP_FOR_RANDOM, MINERS, MINERSENCOUNTER,
        AUTORETAKE = RECAPTURE, PVE = PVE_BOSS, PVP_DEFENSE = DAILY_BATTLE
    }

    public PURPOSE purpose;
    public List<FightUnitContext> fuContexts = new List<FightUnitContext>();
    public Player enemy, landOwner;
    public Vector2 attackedCord;
    public int bonusSum, defendLevel, pvpRandomBattleTypeAI, ep;
    public bool isWin, isAttackLandOwner;
    public Season se;
    public CampainDef cpDef;
    public Global.BattleType battleType;
    public string pveBossIcon;
    public BattleBonusDef pveBonus;
    public CommonBonusDef pvpBonus;
}
