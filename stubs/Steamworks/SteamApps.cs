// Stand-in for Steamworks.SteamApps (Steamworks.NET): the game language chosen in the Steam client.
namespace Steamworks
{
    public static class SteamApps
    {
        /// <summary>Host-settable; Steam gives the language's English name in lower case.</summary>
        public static string CurrentGameLanguage = "english";

        public static string GetCurrentGameLanguage() { return CurrentGameLanguage; }
    }
}
