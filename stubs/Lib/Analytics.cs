// Stand-in for the TalkingData analytics SDK (see stubs/README.md): logs each call to the console.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public static class TalkingDataGA
{
	static string deviceId;

	public static void OnStart(string appId, string channelId)
	{
		Console.WriteLine("[TalkingDataGA] OnStart app=" + appId + " channel=" + channelId);
	}

	public static void OnEnd()
	{
		Console.WriteLine("[TalkingDataGA] OnEnd");
	}

	public static void OnEvent(string actionId, Dictionary<string, object> parameters)
	{
		StringBuilder sb = new StringBuilder("[TalkingDataGA] OnEvent " + actionId);
		if (parameters != null)
			foreach (KeyValuePair<string, object> kv in parameters) sb.Append(' ').Append(kv.Key).Append('=').Append(kv.Value);
		Console.WriteLine(sb.ToString());
	}

	// Stable per machine: a hash of the machine and user names.
	public static string GetDeviceId()
	{
		if (deviceId == null)
			deviceId = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)), 0, 16).ToLowerInvariant();
		return deviceId;
	}
}

public class TDGAAccount
{
	public string accountId;

	public static TDGAAccount SetAccount(string accountId)
	{
		Console.WriteLine("[TDGAAccount] SetAccount " + accountId);
		return new TDGAAccount { accountId = accountId };
	}
}
