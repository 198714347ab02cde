using UnityEngine;

/// <summary>
/// Plays the machine's sounds through the AudioSource on this object. Sound n is clips[n - 1], as the
/// rotator's prefab array holds the balls: 1 the machine's spin, 2 the ball's drop, 3 the close-up.
/// </summary>
public class SoundManager : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] clips = new AudioClip[3];
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void startSoundLong(int n)
    {
        audioSource.clip = clips[n - 1];
        audioSource.loop = true;
        audioSource.Play();
    }

    public void stopSoundLong(int n)
    {
        if (audioSource.clip == clips[n - 1])
        {
            audioSource.Stop();
        }
    }

    // A one-shot plays over the loop without stopping it.
    public void startsound(int n)
    {
        audioSource.PlayOneShot(clips[n - 1]);
    }
}
