/// <summary>
/// Integer result codes: 1 for success, -1 for an HTTP error.
/// </summary>
public class RESULT_STATUS
{
    public const int SUCCESS = 1;
    public const int HTTPERROR = -1;
}
