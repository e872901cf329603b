/// <summary>
/// One event seen during the run: its title and FixEvent/RandEvent row.
/// </summary>
public struct EventRecord
{
    public string Txt_Name;
    public int Index;
}
