using UnityEngine;

namespace Belderix
{
    /// <summary>
    /// RPG rocket of a StaticEnemy. It flies straight ahead along the direction it was aimed,
    /// checking the stretch it covers each frame; the first thing in its way makes it explode,
    /// damaging the player if it was hit. Past its range it explodes in the air.
    /// </summary>
    public class StaticEnemyBullet : MonoBehaviour
    {
        [SerializeField]
        private float speed = 30f;
        [SerializeField]
        private float range = 100f;
        [SerializeField]
        private GameObject explosionPrefab;

        [HideInInspector]
        public float damage;
        private float distance;

        private Ray ray;
        private RaycastHit hit;

        void Update()
        {
            float step = speed * Time.deltaTime;
            ray = new Ray(transform.position, transform.forward);
            if (Physics.Raycast(ray, out hit, step))
            {
                Health health = hit.collider.transform.root.GetComponent<Health>();
                if (health)
                {
                    health.TakeDamage(new Hitmark.Damage()
                    {
                        value = damage,
                        enemyTransfom = transform,
                        hitTransform = hit.collider.transform
                    });
                }
                transform.position = hit.point;
                Explode();
                return;
            }

            transform.position += transform.forward * step;
            distance += step;
            if (distance >= range)
            {
                Explode();
            }
        }

        void Explode()
        {
            if (explosionPrefab)
            {
                Instantiate(explosionPrefab, transform.position, Quaternion.identity);
            }
            Destroy(gameObject);
        }
    }
}
