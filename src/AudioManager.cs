/*
 * Keeps one persistent instance that plays sound effects as one-shots. The clips array is indexed
 * by the SFX enum's integer value, so clip order must match the enum.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
  public static AudioManager Instance;
  AudioSource audioSource;

  public AudioClip[] clips;

  void Awake()
  {
    DontDestroyOnLoad(gameObject);

    if (Instance == null)
      Instance = this;
    else
      Destroy(gameObject);

    audioSource = GetComponent<AudioSource>();
  }

  public static void PlaySound(SFX sfx)
  {
    Instance.audioSource.PlayOneShot(Instance.clips[(int)sfx]);
  }
}
