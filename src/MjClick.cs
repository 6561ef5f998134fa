/// <summary>
/// Callback signature receiving a Majiang value and an int named way.
/// </summary>
public delegate void MjClick(Majiang val, int way);
