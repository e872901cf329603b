/// <summary>
/// FixEvent_DB3 row indexes of the fixed story events. A choice of row r button b records r * 10 + b + 1 in EventFrame.m_ChoiceNum, which RewardUI uses to pick the next event.
/// </summary>
public static class FixEventNum
{
    public const int FeverTime = 0;
    public const int Beggar = 3;
    public const int latteralpass = 8;
    public const int Bomb = 9;
    public const int EnemyReset = 10;
    public const int OldHero = 11;
    public const int Gift = 12;
    public const int Regiment = 13;
    public const int slave = 14;
    public const int FrostDebuf = 15;
    public const int FrostKill = 16;
    public const int StoveUpgrade = 17;
    public const int HesidorHouse = 18;
    public const int HesidorReady = 19;
    public const int HesidorStun = 20;
    public const int HesidorVenom = 21;
    public const int HesidorAttack = 22;
    public const int HesidorPower = 23;
    public const int SpecialOrder = 24;
    public const int Catapult = 25;
    public const int HesidorRule = 26;
    public const int Spy = 27;
    public const int SpeicalCost = 28;
    public const int Merger = 29;
    public const int Destroyer = 30;
    public const int Scaffold = 31;
    public const int Finance = 32;
    public const int Slumps = 33;
    public const int Pass = 34;
    public const int Invite = 35;
}
