/// <summary>
/// Plain holder for two public integers, len and val, with no logic.
/// </summary>
internal class BitString
{
    public int len, val;
}
