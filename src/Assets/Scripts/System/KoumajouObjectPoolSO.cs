/*
 * Asset-menu pool type that specializes ComponentPoolSO for KoumajouObject components.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/Pool/KoumajouObject Pool")]
public class KoumajouObjectPoolSO : ComponentPoolSO<KoumajouObject>
{
}
