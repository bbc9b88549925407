// Stand-in for the minimap asset's bl_MiniMapItem: the icon of an object on the minimap, shown while
// the component is enabled. Nothing is drawn.
using UnityEngine;

/// <summary>
/// An object's icon on the minimap; shown while enabled.
/// </summary>
public class bl_MiniMapItem : MonoBehaviour
{
}
