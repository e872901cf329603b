/// <summary>
/// Game-over and unlock sound clip indexes (SfxMgr.EffectSoundClip).
/// </summary>
public enum e_SfxSound_Index
{
    GameOver = 38,
    UnLockLoop = 47
}
