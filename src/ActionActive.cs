/// <summary>
/// Callback signature for a method taking no arguments and returning nothing.
/// </summary>
public delegate void ActionActive();
