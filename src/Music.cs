/*
 * Plays its AudioSource's clip on Start and exposes the last-awoken instance as Instance. Pause
 * fades the volume linearly to zero over the given seconds, then pauses the source.
 */
using System.Collections;
using UnityEngine;

public class Music : MonoBehaviour
{
  public static Music Instance;
  AudioSource audioSource;

  void Awake()
  {
    Instance = this;
    audioSource = GetComponent<AudioSource>();
  }

  void Start()
  {
    audioSource.Play();
  }

  public void Pause(float seconds)
  {
    StartCoroutine(FadeOut(seconds));
  }

  // Counts real seconds, since Pause is called while the time scale is 0.
  IEnumerator FadeOut(float seconds)
  {
    float startVolume = audioSource.volume;
    for (float t = 0; t < seconds; t += Time.unscaledDeltaTime)
    {
      audioSource.volume = startVolume * (1 - t / seconds);
      yield return null;
    }
    audioSource.Pause();
  }
}
