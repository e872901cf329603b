/// <summary>
/// Zombie sound clip indexes (SfxMgr.EffectSoundClip).
/// </summary>
public enum Sfx
{
    Zombie_Attack = 146,
    Zombie_Die = 147
}
