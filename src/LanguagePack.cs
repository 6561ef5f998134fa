/// <summary>
/// Builds lookup keys for the shared language pack by joining a category prefix to a numeric code,
/// then returns the stored text or, if none is loaded, the built key. For example, TipsGameError(3)
/// asks for "g_e_3" and TipsRole(12) for "r_12".
/// </summary>
public class LanguagePack
{
    const string PR_GAME = "g_";
    const string PR_GAME_ERROR = "g_e_";
    const string PR_SMALLGAME = "sg_";
    const string PR_SMALLGAME_ERROR = "sg_e_";
    const string PR_ROLE = "r_";
    const string PR_ROLE_ERROR = "r_e_";
    public LanguagePack()
    {
    }
    public static string Tips(string key)
    {
        // Tips passes its key unchanged. Every method reads Global_Variable.langPack at call time,
        // so replacing that pack changes all later results.
        return Global_Variable.langPack.GetString(key);
    }
    //GAME SERVER 的文字提示
    public static string TipsGame(int key)
    {
        return Global_Variable.langPack.GetString(PR_GAME + key);
    }
    public static string TipsGameError(int key)
    {
        return Global_Variable.langPack.GetString(PR_GAME_ERROR + key);
    }
    //SMALL SERVER 的文字提示
    public static string TipsSmallGame(int key)
    {
        return Global_Variable.langPack.GetString(PR_SMALLGAME + key);
    }
    public static string TipsSmallGameError(int key)
    {
        return Global_Variable.langPack.GetString(PR_SMALLGAME_ERROR + key);
    }
    //ROLE 的文字提示
    public static string TipsRole(int key)
    {
        return Global_Variable.langPack.GetString(PR_ROLE + key);
    }
    public static string TipsRoleError(int key)
    {
        return Global_Variable.langPack.GetString(PR_ROLE_ERROR + key);
    }
}
