/*
 * Plays collision sounds on their own source with a per-hit volume. Win and colour-swap clips
 * share a second source, so starting one cuts off whatever was playing there.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource collision;
    public AudioSource others;
    public AudioClip win;
    public AudioClip death;
    public AudioClip colorSwap;

    

    public void PlayCollisionSound(float soundLevel = 0.5f)
    {
     
        collision.volume = soundLevel;
        collision.Play();
    }

    public void PlayWinSound()
    {
        others.clip = win;
        others.Play();
    }

    public void PlayColorSwapSound()
    {
        others.clip = colorSwap;
        others.Play();
    }

}
