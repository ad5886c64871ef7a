/*
 * Destroys all child objects each time this object is disabled.
 */
using UnityEngine;

/// <summary>
/// 动物出场光柱的爆炸特效.
/// </summary>
public class SpawnParticleRoot : MonoBehaviour
{
    void OnDisable()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
