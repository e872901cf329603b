// Stand-in for Steamworks.EResult (Steamworks.NET): result codes, Steam's values.
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
    }
}
