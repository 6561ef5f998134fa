// The account server's task numbers.
public class AccountType
{
    /// <summary>
    /// The values do not follow declaration order: InitAccount is 11, while the rest take 5 and 7
    /// through 10.
    /// </summary>
    public const int InitAccount = 11;
    public const int ModifyNick = 5;
    public const int BindPhoneNum = 7;
    public const int RealNameAuth = 8;
    public const int ChangePassword = 9;
    public const int UnBindPhoneNum = 10;
}
