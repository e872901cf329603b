/// <summary>
/// Chosen leader. Indexes HeroAbility.Obj_LeaderActivationEffect, SaveData Score/Level_Hero and Lock_LeaderCard[(int)leader * 4 + level]; the four-entry blocks 16 and 20 of Lock_LeaderCard belong to the Magician and Mate card tables.
/// </summary>
public enum LeaderKind
{
    Merchant = 0,
    General = 1,
    Builder = 2,
    Scientist = 3
}
