/*
 * Stores voice clips keyed by int in a Unity-serializable dictionary, alongside a base text asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/Audio/Voice Clip")]
public class VoiceClipContainer : ScriptableObject
{
    [SerializeField]
    TextAsset baseData;
    public SerializableDictionary<int, AudioClip> voiceDictionary;
}
