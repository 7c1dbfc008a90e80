// Stand-in for the TalkingData Game Analytics SDK: each call is logged, nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum AccountType { ANONYMOUS = 0 }

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId) => Debug.Log($"[TalkingData] OnStart({appId}, {channelId})");
    public static string GetDeviceId() => SystemInfo.deviceUniqueIdentifier;
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
        => Debug.Log($"[TalkingData] OnEvent({actionId}, {{{string.Join(", ", (parameters ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value))}}})");
}

public class TDGAAccount
{
    readonly string accountId;
    TDGAAccount(string accountId) { this.accountId = accountId; }

    public static TDGAAccount SetAccount(string accountId)
    {
        Debug.Log($"[TalkingData] SetAccount({accountId})");
        return new TDGAAccount(accountId);
    }

    public void SetAccountType(AccountType type) => Debug.Log($"[TalkingData] SetAccountType({accountId}, {type})");
}
