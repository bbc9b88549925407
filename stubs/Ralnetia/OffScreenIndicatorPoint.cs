// Stand-in for the Ralnetia off-screen indicator package's OffScreenIndicatorPoint: a component that
// puts its object on the scene's off-screen indicator while it is enabled.
using UnityEngine;

/// <summary>
/// Marks its object as a target of the off-screen indicator while enabled.
/// </summary>
public class OffScreenIndicatorPoint : MonoBehaviour
{
    [SerializeField] private int indicatorTypeIndex;

    private Ralnetia.OffScreenIndicator offScreenIndicator;

    private void OnEnable()
    {
        offScreenIndicator = FindObjectOfType<Ralnetia.OffScreenIndicator>();
        if (offScreenIndicator)
        {
            offScreenIndicator.AddIndicator(transform, indicatorTypeIndex);
        }
    }

    private void OnDisable()
    {
        if (offScreenIndicator)
        {
            offScreenIndicator.RemoveIndicator(transform);
        }
    }
}
