/// <summary>
/// Weasel king sound clip indexes (SfxMgr.EffectSoundClip). Attacks pick WeselKing00 or WeselKing01 at random.
/// </summary>
public enum Clip_Sfx
{
    WeselKing00 = 230,
    WeselKing01 = 231,
    WeselKing02 = 232,
    WeselKing03 = 233,
    WeselKing04 = 234
}
