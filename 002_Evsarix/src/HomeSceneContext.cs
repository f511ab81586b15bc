/// <summary>
/// Carries why the home scene is entered and which player to visit; every purpose alias except NONE
/// equals TO_VISIT.
/// </summary>
public class HomeSceneContext {
    
    public enum PURPOSE {
        NONE,
        TO_VISIT, VISIT = TO_VISIT, GENERAL_VISIT = TO_VISIT, DEFAULT = TO_VISIT
    }
    
    public PURPOSE purpose = PURPOSE.NONE;
    
    public Player playerToVisit;

    public HomeSceneContext() {
    }

    public override string ToString() {
        return " purpose=" + purpose + " playerToVisit=" + playerToVisit;
    }
}
