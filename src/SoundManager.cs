/*
 * Every clip plays through one AudioSource, reached through the static instance that the most
 * recently awoken SoundManager sets.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {
    public static SoundManager instance;
    private AudioSource source;

    void Awake() {
        instance = this;
        source = GetComponent<AudioSource>();
    }

    public void PlayOneShot(AudioClip clip) {
        source.PlayOneShot(clip);
    }
}
