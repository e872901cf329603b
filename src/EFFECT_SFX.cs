/// <summary>
/// Card effect sound clip indexes (SfxMgr.EffectSoundClip).
/// </summary>
public static class EFFECT_SFX
{
    public const int SFX_THROW_CARD = 48;
}
