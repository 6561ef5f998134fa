/// <summary>
/// Callback signature receiving a Poker value and an int named way.
/// </summary>
public delegate void PokerClick(Poker val, int way);
