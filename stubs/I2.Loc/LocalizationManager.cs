// Stand-in for I2.Loc.LocalizationManager (I2 Localization): keeps the current language name.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string s_CurrentLanguage = "English";
        public static string CurrentLanguage { get { return s_CurrentLanguage; } set { s_CurrentLanguage = value; } }
    }
}
