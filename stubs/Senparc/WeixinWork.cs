// Stand-in for Senparc's WeChat Work SDK (Senparc.Weixin.Work), which no registry here serves; WeChat's
// servers can't be reached from here either. Only what 107's WxWorkAlerter calls (024's SPC alert sender
// sends through it): the access token of a corp and the text message of an app. No message leaves the
// server: each one is written to the server's log.
using System;
using System.Collections.Concurrent;

namespace Senparc.Weixin.Work.Containers
{
    public static class AccessTokenContainer
    {
        private static readonly ConcurrentDictionary<string, string> Tokens = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// The token of the corp id and secret: issued here on first use and kept (WeChat is not asked).
        /// </summary>
        public static string TryGetToken(string corpId, string corpSecret)
            => Tokens.GetOrAdd(corpId + "\n" + corpSecret, _ => Guid.NewGuid().ToString("N"));
    }
}

namespace Senparc.Weixin.Work.AdvancedAPIs
{
    public static class MassApi
    {
        /// <summary>
        /// A text message of the app to the users (ids joined with "|"), parties and tags: written to the log.
        /// </summary>
        public static void SendText(string accessToken, string agentId, string content, string toUser = null, string toParty = null, string toTag = null,
            int safe = 0, int enableDuplicateCheck = 0, int duplicateCheckInterval = 1800, int timeOut = 10000)
        {
            CYVIVO.AppRuntime.Logger.Info($"企业微信消息（未发送，连不到企业微信）：应用 {agentId} 发给 {toUser}{(string.IsNullOrEmpty(toParty) ? "" : " 部门 " + toParty)}{(string.IsNullOrEmpty(toTag) ? "" : " 标签 " + toTag)}：{content}");
        }
    }
}
