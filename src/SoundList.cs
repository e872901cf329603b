/// <summary>
/// Bonus slot sound clip index (SfxMgr.EffectSoundClip).
/// </summary>
public static class SoundList
{
    public const int _BonusSlot = 33;
}
