/// <summary>
/// A group of count units of one kind on the enemy side of a battle.
/// </summary>
public class FightUnitContext
{
    public FightUnit fightUnit;
    public int count;

    public FightUnitContext() { }

    public FightUnitContext(FightUnit fu, int count)
    {
        Set(fu, count);
    }

    public void Set(FightUnit fu, int count)
    {
        fightUnit = fu;
        this.count = count;
    }
}
