/// <summary>
/// Card category. None has no name; 1..4 index the type-name tables as (int)type - 1 and the card sprites "Card/UI/Card" + (int)type, in the same order as Advisor_DB3.Type (1 Product, 2 Army, 3 Build, 4 Admin). Card_DB8.Type holds these numbers.
/// </summary>
public enum CardType
{
    None = 0,
    Product = 1,
    Army = 2,
    Build = 3,
    Admin = 4,
    Disturb = 5,
    Random = 6
}
