/*
 * A mail-type sender registered with TestSenderConfig whose methods do nothing. Send has an empty
 * body and both factory methods return null, so callers get neither a template nor a send
 * parameter.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Alert;
using CYVIVO.Common.Sender;
using CYVIVO.Services;

using Newtonsoft.Json;

namespace CYVIVO.Alert.SenderPlugs
{ 
    /// <summary>
    /// 测试邮件插件
    /// </summary>
    [Serializable]
   [RootEntity]
   [Sender("测试邮件插件",      typeof(TestSenderConfig),SenderType.MailPlug)]
    public class TestSender : SenderBase
    {
        /// <summary>
        /// Any parameter, including null, is accepted and ignored.
        /// </summary>
        public override void Send(ISendParam param)
        {
        }

        /// <summary>
        /// 测试插件不使用消息模板（同系统发送器）
        /// </summary>
        public override MessageTemplateBase CreateMessageTemplate()
        {
            return null;
        }

        /// <summary>
        /// 测试插件不生成发送参数（同系统发送器）
        /// </summary>
        public override ISendParam CreateSendParam(AlertResultBase result, ReceiveParam param)
        {
            return null;
        }
    }
}
