/*
 * Builds a fixed AttackContext for a test battle. The battle type picks a list of unit ids, a
 * count and a stat table, and the first count ids become FightUnits through loadUnitWithConfig.
 * Each unit is wrapped in a FightUnitContext set with 1.
 */
using UnityScript.Lang;
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Fake2
{
    public Fake2()
    {
    }

    public static AttackContext getAttackContext(Global.BattleType battleType)
    {
        // The three stat tables hold the same values, so every battle type gets units with 1 hp, 1
        // attack and 1 defence.
        Hashtable hashtable = new Hash { { "typeDef", true }, { "hp", 1 }, { "attck1", 1 }, { "attck2", 1 }, { "defence1", 1 }, { "defence2", 1 } };
        Hashtable conf1 = hashtable;
        hashtable = new Hash { { "typeDef", true }, { "hp", 1 }, { "attck1", 1 }, { "attck2", 1 }, { "defence1", 1 }, { "defence2", 1 } };
        Hashtable conf2 = hashtable;
        hashtable = new Hash { { "typeDef", true }, { "hp", 1 }, { "attck1", 1 }, { "attck2", 1 }, { "defence1", 1 }, { "defence2", 1 } };
        Hashtable conf3 = hashtable;
        Hashtable config = null;
        int unitCount;
        unitCount = default(int);
        string[] unitIds = null;
        // Only CASTLE, GUNGHO and EXP are handled; any other type leaves unitCount at 0, so the
        // context comes back with no units. The count can be below the array length, for example
        // GUNGHO uses 2 of its 6 ids.
        switch (battleType)
        {
            case Global.BattleType.CASTLE:
                unitIds = new[]
                {
                    "FU100",
                    "FU102",
                    "FU130",
                    "FU131",
                    "FU161",
                    "FU100"
                };
                unitCount = 6;
                config = conf2;
                break;
            case Global.BattleType.GUNGHO:
                unitIds = new[]
                {
                    "FU200",
                    "FU200",
                    "FU200",
                    "FU200",
                    "FU200",
                    "FU200"
                };
                unitCount = 2;
                config = conf1;
                break;
            case Global.BattleType.EXP:
                unitIds = new[]
                {
                    "FU0",
                    "FU0",
                    "FU0",
                    "FU0",
                    "FU0",
                    "FU0"
                };
                unitCount = 4;
                config = conf3;
                break;
        }
        AttackContext attackContext = new AttackContext();
        attackContext.bonusSum = 111;
        // The land owner is a fixed Player with a constant id and avatar.
        Player player = new Player();
        player._name = "Daomei haizi";
        player.id = "12321";
        player.avatarId = 100;
        attackContext.landOwner = player;
        attackContext.attackedCord = new Vector2(0f, 0f);
        for (int i = 0; i < unitCount; i++)
        {
            FightUnit fightUnit = loadUnitWithConfig(unitIds[i], config);
            FightUnitContext fightUnitContext = new FightUnitContext();
            fightUnitContext.Set(fightUnit, 1);
            attackContext.fuContexts.Add(fightUnitContext);
        }
        return attackContext;
    }

    /// <summary>
    /// Creates the unit from its id. Only when typeDef is true does it overwrite hp, attack and
    /// defence from hp, attck1 and defence1 and start tmpHp at full hp; attck2 and defence2 are not
    /// read.
    /// </summary>
    private static FightUnit loadUnitWithConfig(string cid, Hashtable conf)
    {
        FightUnit fightUnit = new FightUnit(cid);
        fightUnit.s_id = "test01";
        if (RuntimeServices.EqualityOperator(true, conf["typeDef"]))
        {
            fightUnit.ability.hp = RuntimeServices.UnboxInt32(conf["hp"]);
            fightUnit.ability.attack = RuntimeServices.UnboxInt32(conf["attck1"]);
            fightUnit.ability.defence = RuntimeServices.UnboxInt32(conf["defence1"]);
            fightUnit.tmpHp = RuntimeServices.UnboxInt32(conf["hp"]);
        }
        return fightUnit;
    }
}
