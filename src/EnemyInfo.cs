/// <summary>
/// One enemy's stats and texts, copied from Enemy_DB3.
/// </summary>
public struct EnemyInfo
{
    public string Name;
    public int HP;
    public int Atk;
    public int Gold;
    public float MoveSpeed;
    public string Skill;
    public string Descript;
}
