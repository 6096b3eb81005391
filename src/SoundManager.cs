using UnityEngine;

/// <summary>
/// Plays each PlaySoundEffect event: args are SoundEffects, position, volume and pitch.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioClip[] Clips;

    AudioSource Source;

    void Start()
    {
        Source = GetComponent<AudioSource>();
        EventRouter.Subscribe(Globals.Events.PlaySoundEffect, CatchPlaySound);
    }

    void CatchPlaySound(EventRouter.Event evt)
    {
        transform.position = (Vector3)evt.Args[1];
        Source.clip = Clips[(int)(SoundEffects)evt.Args[0]];
        Source.volume = (float)evt.Args[2];
        Source.pitch = (float)evt.Args[3];
        Source.Play();
    }
}
