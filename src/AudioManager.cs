using UnityEngine;

/// <summary>
/// Plays a clip of its list by name on its AudioSource, looping; "bg" is the background music.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioClip[] clips;

    void Awake()
    {
        Instance = this;
    }

    public void Play(string name)
    {
        AudioSource source = GetComponent<AudioSource>();

        foreach (AudioClip clip in clips)
        {
            if (clip.name == name)
            {
                source.clip = clip;
                source.loop = true;
                source.Play();
            }
        }
    }
}
