using UnityEngine;

namespace Belderix.Enum
{
    public class GameVariable : MonoBehaviour
    {


    }
}
