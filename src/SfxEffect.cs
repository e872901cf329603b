/// <summary>
/// Desert weasel sound clip indexes (SfxMgr.EffectSoundClip). The second mummy shares the first mummy clips (306 attack, 308 death, 309 rise).
/// </summary>
public enum SfxEffect
{
    D_WeaselMummy2_Attack = 306,
    D_WeaselMummy2_Death = 308,
    D_WeaselMummy2_Summon = 309,
    D_WeaselSummoner_Attack = 303,
    D_WeaselSummoner_Death = 304,
    D_WeaselSummoner_Summon = 305
}
