/// <summary>
/// Callback signature passing the clicked button as an int.
/// </summary>
public delegate void TipsClick(int button);
