using UnityEngine;

/// <summary>
/// Mission enemy AI. Player is the character model whose Animator plays the enemy's hurt and
/// death states (read by Health).
/// </summary>
public class TDKAI_Brain : MonoBehaviour
{
    public GameObject Player;
}
