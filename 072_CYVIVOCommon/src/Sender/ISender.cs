namespace CYVIVO.Common.Sender
{
    using CYVIVO.Common.Alert;

    /// <summary>
    /// 推送插件：由推送配置创建消息模板与发送参数，并发送
    /// </summary>
    public interface ISender
    {
        /// <summary>
        /// 插件配置
        /// </summary>
        SenderConfg Config { get; set; }

        /// <summary>
        /// 发送
        /// </summary>
        void Send(ISendParam param);

        /// <summary>
        /// 创建消息模板
        /// </summary>
        MessageTemplateBase CreateMessageTemplate();

        /// <summary>
        /// 由预警结果与接收参数创建发送参数
        /// </summary>
        ISendParam CreateSendParam(AlertResultBase result, ReceiveParam param);
    }

    /// <summary>
    /// 发送参数（由各推送插件定义其内容）
    /// </summary>
    public interface ISendParam
    {
    }
}
