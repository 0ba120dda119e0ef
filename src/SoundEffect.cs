/*
 * Exposes AudioManager.Instance.PlaySoundEffect as a component method that takes a sound path.
 */
using UnityEngine;

public class SoundEffect : MonoBehaviour
{
    public void PlaySoundEffect(string path)
    {
        AudioManager.Instance.PlaySoundEffect(path);
    }
}
