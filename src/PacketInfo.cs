/*
 * Holds device and package values that the native platform layer reports as strings. They start
 * from defaults: zeros, empty, and the configured channel and version. GetPacketInfo overwrites
 * them from the JSON object returned by platform call 1. Calls 2 and 3 on the same platform class
 * are made on load finish and on exit.
 */
using UnityEngine;

public static class PacketInfo
{
    const string PlatformClass = "com.velnetra.platform.PlatformApi";

    public static string widthPixels = "0";
    public static string heightPixels = "0";
    public static string isThird = "0";
    public static string texit = "0";
    public static string talkingdataID = string.Empty;
    public static string Channelid = Config.GameChannel.ToString();
    public static string VersionCode = Config.VersionId.ToString();

    public static void GetPacketInfo()
    {
        // A null or empty reply leaves every field at its current value.
        string json = VelnetraSDK.CallPlatform_API(PlatformClass, 1, string.Empty);
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        MyJson.JsonNode_Object jsonObj = MyJson.MyJson.Parse(json) as MyJson.JsonNode_Object;
        widthPixels = GetString(jsonObj, "widthPixels", widthPixels);
        heightPixels = GetString(jsonObj, "heightPixels", heightPixels);
        isThird = GetString(jsonObj, "isThird", isThird);
        texit = GetString(jsonObj, "texit", texit);
        talkingdataID = GetString(jsonObj, "talkingdataID", talkingdataID);
        Channelid = GetString(jsonObj, "Channelid", Channelid);
        VersionCode = GetString(jsonObj, "VersionCode", VersionCode);
    }

    static string GetString(MyJson.JsonNode_Object jsonObj, string key, string val)
    {
        // Only string nodes are taken, so a missing key, a number value or a reply that is not a
        // JSON object keeps the current value.
        MyJson.JsonNode_ValueString str = jsonObj != null && jsonObj.ContainsKey(key) ? jsonObj[key] as MyJson.JsonNode_ValueString : null;
        return str != null ? (string)str : val;
    }

    public static void NoticeGameLoadFinish()
    {
        VelnetraSDK.CallPlatform_API(PlatformClass, 2, string.Empty);
    }

    public static void ExitAndorid(string type = "0")
    {
        // Application.Quit runs only when the platform call returns null or empty; any other reply
        // leaves the app running.
        if (string.IsNullOrEmpty(VelnetraSDK.CallPlatform_API(PlatformClass, 3, type)))
        {
            Application.Quit();
        }
    }
}
