/// <summary>
/// One admin card kept in a list (BuildingMgr.List_AdminCard, HeroAbility.List_AdminInfo).
/// </summary>
public struct AdminInfo
{
    public CardInfo _cardInfo;
}
