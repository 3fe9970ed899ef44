using UnityEngine;

/// <summary>
/// The super-evolution panel that the exclusive gear panel's upgrade button loads: its Compose page
/// shows the gear and the materials of its next grade.
/// </summary>
public class Panel_SuperEvolution : MonoBehaviour
{
    public UISECompose Compose;
}
