/// <summary>
/// Enemy sound clip indexes (SfxMgr.EffectSoundClip), shared with the sibling enemies: spitter 149 shot / 150 death, desert weasel 141 hit / 142 death.
/// </summary>
public enum SfxIndex
{
    Enemy_Shot = 149,
    Enemy_Death1 = 150,
    Enemy_TodoorHit = 141,
    Enemy_Death2 = 142
}
