using UnityEngine;

/// <summary>
/// Progress of the current fight: the round, the enemy's strength multiplier and the number of
/// battles, each starting at 1.
/// </summary>
public class LevelData : MonoBehaviour
{
    public int round = 1;
    public int multiplier = 1;
    public int battleNum = 1;
}
