/// <summary>
/// Title-scene BGM clip indexes (BGMMgr.AudioClips).
/// </summary>
public static class BGM_Infor
{
    public const int title = 0;
}
