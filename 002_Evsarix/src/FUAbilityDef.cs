/*
 * A unit level's stats: hp, attack, defence, cooldown and critical hit rate.
 */
using System.Xml;

public class FUAbilityDef : ModelBase
{
    public int hp, attack, defence, cooldown;
    public float criticleHitRate;

    public FUAbilityDef(XmlElement e) : base(e) { }
}
