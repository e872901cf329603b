/// <summary>
/// Basic enemy sound clip indexes (SfxMgr.EffectSoundClip).
/// </summary>
public static class SfxIdx
{
    public const int EnemyBasicAtk = 165;
    public const int EnemyDeath2 = 166;
    public const int EnemyBasicAtk2 = 167;
    public const int EnemyDeath3 = 168;
    public const int EnemyJump = 169;
}
