/// <summary>
/// Holds asset paths of UI prefabs, here the waiting panel's prefab.
/// </summary>
public class WinsPreFabType {

    public const string WAITINGPANEL = "UI/Components/WaitingPanel/WaitingPanel.prefab";
}
