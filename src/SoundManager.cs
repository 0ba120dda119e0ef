/// <summary>
/// One-shot sounds by their Resources path, played through the game's audio (AudioManager).
/// </summary>
public static class SoundManager
{
    public static void PlayOneShot(string path)
    {
        AudioManager.Instance.PlaySoundEffect(path);
    }
}
