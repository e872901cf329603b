/// <summary>
/// Title-scene sound clip indexes (the title SfxMgr.EffectSoundClip); 5 is the button click the other title menus use.
/// </summary>
public static class Sfx_Infor
{
    public const int Openning_2 = 2;
    public const int title_OpenGalleryON = 3;
    public const int title_OpenGalleryOFF = 4;
    public const int title_btn = 5;
    public const int title_OpenGallery = 6;
    public const int title_OpenGalleryDetial = 7;
}
