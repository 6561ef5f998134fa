/// <summary>
/// Callback signature matching any method with no arguments and no result.
/// </summary>
public delegate void Button_Back();
