/// <summary>
/// Map theme. Basic (grass) and Desert index the scenery arrays and pick the Wave_DB4 sheets (m_ThemaNum * 3); Random is resolved to one of them by GroundTileMgr.
/// </summary>
public enum MapThema
{
    Basic = 0,
    Desert = 1,
    Random = 2
}
