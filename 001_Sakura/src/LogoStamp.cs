/*
 * Plays a set sound whenever the Spine skeleton on the same object fires any animation event.
 * Awake assigns the clip, and Start subscribes the listener after the skeleton state is set up.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LogoStamp : MonoBehaviour
{
    public AudioClip toPlay;

    private AudioSource _thisAudioSource;
    private SkeletonAnimation _thisSA;

    private void Awake()
    {
        _thisAudioSource = gameObject.GetComponent<AudioSource>();
        _thisSA = gameObject.GetComponent<SkeletonAnimation>();
        _thisAudioSource.clip = toPlay;
    }

    private void Start()
    {
        _thisSA.state.Event += OnEvent;
    }

    private void OnEvent(TrackEntry entry, Spine.Event e)
    {
        _thisAudioSource.Play();
    }
}
