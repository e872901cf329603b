// Stand-in for Steamworks.UserStatsReceived_t (Steamworks.NET): the answer to SteamUserStats.RequestCurrentStats.
namespace Steamworks
{
    public struct UserStatsReceived_t
    {
        public EResult m_eResult;
    }
}
