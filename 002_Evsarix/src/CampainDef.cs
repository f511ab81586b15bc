/*
 * Holds one campaign battle read from XML attributes and elements, and turns its enemy list into
 * scaled fight units. The fuContexts getter sums each enemy type's level-zero hp and derives one
 * shared scaling factor from that total and difficulty_factor. It then calls resetFu for each
 * enemy to build a unit with a temporary ability. In test battles the Global hp, attack and
 * defence factors replace the per-campaign ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

public class CampainDef
{
    /// <summary>
    /// Builds the localization key from season and episode, so se=1, ep=2 looks up "1_2_bossName".
    /// </summary>
    [XmlIgnore]public string _bossName{get{return Localization.instance.Get(se+"_"+ep+"_bossName");}}

    [XmlAttribute("se")] public int se;
    [XmlAttribute("ep")] public int ep;
    [XmlAttribute("id")] public string id = string.Empty;
    [XmlAttribute("bg")] public string bg = string.Empty;
    [XmlAttribute("mymap")] public string myMap = string.Empty;
    [XmlAttribute("enemymap")] public string enemyMap = string.Empty;
    [XmlAttribute("type")] public string type = string.Empty;

    [XmlIgnore]
    public float HpFactor
    {
        // Global.testBattle swaps in the global value instead of the XML one.
        get { return Global.testBattle ? Global.HpFactor   : this.hp_factor; }
    }
    [XmlAttribute("hp_factor")] public float hp_factor;

    [XmlIgnore]
    public float AttackFactor
    {
        get { return Global.testBattle ? Global.AttackFactor   : this.attack_factor; }
    }
    [XmlAttribute("attack_factor")] public float attack_factor;

    [XmlIgnore]
    public float DefenceFactor
    {
        get { return Global.testBattle ? Global.DefenceFactor  : this.defence_factor; }
    }
    [XmlAttribute("defence_factor")] public float defence_factor;

    [XmlAttribute("difficulty_factor")] public int difficulty_factor;

    [XmlArray("enemies")]
    [XmlArrayItem("enemy")]
    public List<EnemyDef> enemies;

    [XmlElement("bonus")] 
    public BattleBonusDef bonus;

    [XmlAttribute("request")] public string requestId = string.Empty;

    [XmlIgnore]
    public List<FightUnitContext> fuContexts
    {
        // Recomputed on every read, creating new FightUnit objects each time.
        get
        {
            int totalHp = 0;
            foreach (EnemyDef def in enemies)
            {
                FightUnit fu = new FightUnit(def.typeID);
                FightUnitAbility fa = new FightUnitAbility(fu.def.levels[0].ability);
                totalHp += fa.hp;
            }

            List<FightUnitContext> fuContexts = new List<FightUnitContext>();

            // All operands are ints, so the division truncates before conversion to float: totalHp
            // 255, difficulty 5 and three enemies give 305/30 = 10.
            float factor = (totalHp + difficulty_factor * 10) / (enemies.Count * 10);
            foreach (EnemyDef def in enemies)
            {
                //根据难度系数，生成对应的怪物
               FightUnit fu = resetFu(def.typeID,totalHp,factor);            

                fuContexts.Add(new FightUnitContext(fu, def.count)); 
            }
            
            return fuContexts;
        }
    }
    public FightUnit resetFu(string id,int totalHp,float factor)
    {
        FightUnit fu = new FightUnit(id);
        FightUnitAbility fa = new FightUnitAbility(fu.def.levels[0].ability);

        int temp = fa.hp;//base hppoint

        fa.hp = Convert.ToInt32(fa.hp * factor * HpFactor);
        // fa.hp / temp is an integer ratio: with base hp 100, factor 10 and HpFactor 1, hp becomes
        // 1000, and defence and attack are multiplied by 10.
        fa.defence = Convert.ToInt32(fa.defence * (fa.hp / temp) * DefenceFactor);
        fa.attack = Convert.ToInt32(fa.attack * (fa.hp / temp) * AttackFactor);

        fu.tmpAbility = fa;

        return fu;
    }

    public override string ToString()
    {
        string enemyStr = "se=" + se + " ep=" + ep + " id=" + id + " bg=" + bg + " type=" + type + " bonus=" + bonus.ToString()+" enemies=";

        foreach (EnemyDef def in enemies)
            enemyStr += def.ToString();

        return enemyStr;
    }
}
