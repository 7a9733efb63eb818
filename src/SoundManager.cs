using UnityEngine;

/// <summary>
/// Plays the game's sounds and the background music on its AudioSource, as the settings allow.
/// </summary>
public class SoundManager : SingeltonClass<SoundManager>
{
    public enum SoundState
    {
        STARTPRESSED,
        SWITCHSCREEN,
        BUTTONTAP,
        SWITCHLANE,
        CHANGECOLOR,
        SHATTER,
        LEVELFAIL,
        WRONGBALLCOLLISION
    }

    // One clip a SoundState, in the order of the enum.
    public AudioClip[] sounds;
    public AudioClip collectionSound;
    public AudioClip bgMusic;

    public void PlaySound(SoundState state)
    {
        PlayClip(sounds[(int)state]);
    }

    public void playCollectionSound()
    {
        PlayClip(collectionSound);
    }

    void PlayClip(AudioClip clip)
    {
        if (UserPrefs.isSound)
        {
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }

    public void ResetBGSound()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (!UserPrefs.isMusic)
        {
            source.Stop();
        }
        else if (!source.isPlaying)
        {
            source.clip = bgMusic;
            source.loop = true;
            source.Play();
        }
    }
}
