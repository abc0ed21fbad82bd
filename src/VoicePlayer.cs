/*
 * Picks and plays a random voice line for a VoiceType, sending it through
 * AudioManager.Instance.PlayVoice with this transform. PlayVoice(VoiceType) maps each type to its
 * clip array and a chance to skip. The private overload rolls that chance, picks a clip and, for
 * ordinary hurt voices, starts a cooldown equal to the clip length. Update counts that cooldown
 * down, so a new hurt voice cannot start until the previous one's length has passed.
 */
using UnityEngine;

public class VoicePlayer : MonoBehaviour
{
    [Header("Mixer")]
    [SerializeField] private UnityEngine.Audio.AudioMixerGroup voiceOutput;

    [Header("Voice Refs")]
    [SerializeField] private AudioClip[] voicesOnAttack;
    [SerializeField] private AudioClip[] voicesOnMultipleSlash;
    [SerializeField] private AudioClip[] voicesOnBackstep;
    [SerializeField] private AudioClip[] voicesOnRiderKick;
    [SerializeField] private AudioClip[] voicesOnDamaged;
    [SerializeField] private AudioClip[] voicesOnDead;
    [SerializeField] private AudioClip[] voicesOnKinfe;
    [SerializeField] private AudioClip[] voicesOnPrivateSquere;
    [SerializeField] private AudioClip[] voicesOnMeiling;
    [SerializeField] private AudioClip[] voicesOnPatchouli;
    [SerializeField] private AudioClip[] voicesOnFlandre;
    [SerializeField] private AudioClip[] voicesOnReimu;
    [SerializeField] private AudioClip[] voicesOnRemilia;
    [SerializeField] private AudioClip[] voicesOnAlice;
    [SerializeField] private AudioClip[] voicesOnDamagedBig;

    /// <summary>
    /// Seconds left before another Hurt voice may play. It can go slightly below zero, which still
    /// counts as ready.
    /// </summary>
    float m_DamageVoiceWait = 0f;


    private void Update()
    {
        if (m_DamageVoiceWait > 0)
        {
            m_DamageVoiceWait -= Time.deltaTime;
        }
    }

    public void PlayVoice(VoiceType type)
    {
        switch (type)
        {
            case VoiceType.Attack:
                PlayVoice(voicesOnAttack, type, 75);
                break;
            case VoiceType.MultipleSlash:
                PlayVoice(voicesOnMultipleSlash, type, 50);
                break;
            case VoiceType.Backstep:
                PlayVoice(voicesOnBackstep, type, 50);
                break;
            case VoiceType.RiderKick:
                PlayVoice(voicesOnRiderKick, type, 75);
                break;
            case VoiceType.Hurt:
                // Only the Hurt case checks the cooldown. HurtBig and every other type play
                // regardless of it.
                if (m_DamageVoiceWait <= 0f)
                    PlayVoice(voicesOnDamaged, type, 50);
                break;
            case VoiceType.Dead:
                // A value of -1 never skips, because Random.Range(0, 100) returns 0 to 99.
                PlayVoice(voicesOnDead, type, -1);
                break;
            case VoiceType.Knife:
                PlayVoice(voicesOnKinfe, type, 75);
                break;
            case VoiceType.PrivateSquere:
                PlayVoice(voicesOnPrivateSquere, type, -1);
                break;
            case VoiceType.Meiling:
                PlayVoice(voicesOnMeiling, type, -1);
                break;
            case VoiceType.Patchouli:
                PlayVoice(voicesOnPatchouli, type, -1);
                break;
            case VoiceType.Flandre:
                PlayVoice(voicesOnFlandre, type, -1);
                break;
            case VoiceType.Reimu:
                PlayVoice(voicesOnReimu, type, -1);
                break;
            case VoiceType.Remilia:
                PlayVoice(voicesOnRemilia, type, -1);
                break;
            case VoiceType.Alice:
                PlayVoice(voicesOnAlice, type, -1);
                break;
            case VoiceType.HurtBig:
                PlayVoice(voicesOnDamagedBig, type, -1);
                break;
        }
    }


    private void PlayVoice(AudioClip[] clips, VoiceType voiceType, int probabilityOfIgnorece = -1)
    {
        // An empty array plays nothing and, for Hurt, leaves the cooldown unchanged.
        if (clips.Length == 0)
            return;
        //특정 확률에 의해 소리가 재생되지 않음
        if (probabilityOfIgnorece > Random.Range(0, 100))
            return;

        // The integer Random.Range excludes its upper bound, so every index from 0 to Length - 1
        // can be chosen.
        var clip = clips[Random.Range(0, clips.Length)];
        var info = new SEInfo()
        {
            clip = clip
        };

        AudioManager.Instance.PlayVoice(info, false, transform, true);

        if (voiceType == VoiceType.Hurt)
        {
            m_DamageVoiceWait = clip.length;
        }
    }
}
