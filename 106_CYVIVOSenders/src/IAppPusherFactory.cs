namespace CYVIVO.Senders
{
    /// <summary>
    /// App 消息推送通道的工厂（由推送服务的接入模块实现并登记）
    /// </summary>
    public interface IAppPusherFactory
    {
        /// <summary>
        /// 按推送服务的应用参数创建推送通道
        /// </summary>
        IAppPusher Create(string appId, string appKey, string masterSecret, string appSecret, string host);
    }

    /// <summary>
    /// App 消息推送通道
    /// </summary>
    public interface IAppPusher
    {
        /// <summary>
        /// 向一组设备推送消息
        /// </summary>
        /// <param name="message">消息 JSON</param>
        /// <param name="clientIds">设备 Id 的 JSON 数组</param>
        /// <returns>推送服务返回的 JSON</returns>
        string PushMessageToList(string message, string clientIds);
    }
}
