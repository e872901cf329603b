/// <summary>
/// Kind of extra skill effect shown on a card.
/// </summary>
public enum CardSkillType
{
    OneSkill,
    Upgrade,
    Reinforce,
    Defense
}
