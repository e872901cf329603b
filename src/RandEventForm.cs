/// <summary>
/// Plain holder of five public fields, with no methods or behaviour.
/// </summary>
public class RandEventForm
{
    public int index;
    public int illusteNum;
    public int type;
    public int conValueA;
    public bool clear;
}
