/// <summary>
/// Kinds of player hit sound: Normal and Heavy.
/// </summary>
public enum PlayerHitAudioClip
{
    Normal, Heavy
}
