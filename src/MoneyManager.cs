/// <summary>
/// Holds the player's money in a static field shared across all scenes.
/// </summary>
public class MoneyManager : UnityEngine.MonoBehaviour {
    public static int money;
}
