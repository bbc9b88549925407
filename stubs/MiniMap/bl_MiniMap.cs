// Stand-in for the minimap asset's bl_MiniMap, the map itself. The game only holds a reference to
// it; nothing is drawn.
using UnityEngine;

/// <summary>
/// The minimap.
/// </summary>
public class bl_MiniMap : MonoBehaviour
{
}
