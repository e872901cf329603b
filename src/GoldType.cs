/// <summary>
/// Source of a gold change. Values below 100 count as building income and are building (card) indexes: Farm 17, Stable 70; Wharf is building 100. The other named values sit far above any building index.
/// </summary>
public enum GoldType
{
    Farm = 17,
    Stable = 70,
    Wharf = 100,
    Card = 1000,
    Tax = 1001,
    CardAndTax = 1002,
    Except = 1003,
    Enemy = 1004,
    Box = 1005,
    Leader = 1006,
    Event = 1007,
    Buy = 1008,
    Draw = 1009
}
