/// <summary>
/// One timed buff entry: which effect, its value and how long it lasts.
/// </summary>
public class BufInfo
{
    public BuffIdx Index;
    public float Value;
    public float time;
}
