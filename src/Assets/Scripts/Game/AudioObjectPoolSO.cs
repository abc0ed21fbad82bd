/*
 * Creatable pool asset for AudioObject components; all of the pooling is done in ComponentPoolSO.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/Pool/AudioObject Pool")]
public class AudioObjectPoolSO : ComponentPoolSO<AudioObject>
{
}
