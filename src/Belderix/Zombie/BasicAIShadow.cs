/*
 * Marks a spawn point for a pooled enemy: ShowAI activates the first inactive child of the dog or
 * human pool at this position, giving it this marker's AI type and a reference back to the marker,
 * then hides the marker. BasicAI.HidMe later walks an enemy back here and reactivates the marker.
 */
using UnityEngine;
namespace Belderix.Zombie
{
    public class BasicAIShadow : MonoBehaviour
    {
        [SerializeField]
        private GameObject enemy;
        [SerializeField]
        private GameObject dogs;

        [SerializeField]
        private ShadowType Type;
        [SerializeField]
        private BasicAI.AIType iType;
        public void ShowAI()
        {
            Transform tr = null;
            GameObject child = null;
            if(Type.Equals(ShadowType.Dog))
            {
                tr = dogs.transform;
            }else
            {
                tr = enemy.transform;
            }
          
            // If every pooled child is already active nothing spawns, but the marker still hides.
            for (int i = 0; i < tr.childCount; i++)
            {
                child = tr.GetChild(i).gameObject;
                if (!child.activeInHierarchy)
                {
                    BasicAI ai = child.GetComponent<BasicAI>();
                    // Set before SetActive because activation runs OnEnable, which reads Type
                    // immediately.
                    ai.Type = iType;
                    ai.AIShadow = this;
                    child.transform.position = transform.position;
                    child.SetActive(true);
                    break;
                }
            }
            gameObject.SetActive(false);
        }
        [SerializeField]
        enum ShadowType
        {
            Human,
            Dog
        }
    }
}
