/// <summary>
/// A plain copy of a level definition's combat stats; changing it leaves the definition's values
/// untouched.
/// </summary>
public class FightUnitAbility : ModelBase {
    
    public int hp;
    public int attack;
    public int defence;
    public float criticleHitRate;
    public int cooldown;
    
    public FightUnitAbility() {
    }
    
    public FightUnitAbility(FUAbilityDef def) {
        hp = def.hp;
        attack = def.attack;
        defence = def.defence;
        criticleHitRate = def.criticleHitRate;
        cooldown = def.cooldown;
    }
}
