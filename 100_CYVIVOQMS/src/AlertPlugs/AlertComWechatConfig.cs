/*
 * Enterprise WeChat sender configuration for the quality exception list alert; it adds no
 * settings, and both overrides pass straight through to WxWorkSenderConfig.
 */
using CYVIVO.Senders.WxWorkSender;
using System;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.QMS.AlertPlugs
{
    /// <summary>
    /// 企业微信质量异常清单报警配置
    /// </summary>
    [Serializable]
    [RootEntity]
    public class AlertComWechatConfig : WxWorkSenderConfig
    {
        /// <summary>
        /// 初始化配置
        /// </summary>
        /// <param name="value"></param>
        public override void Initialize(string value)
        {
            base.Initialize(value);
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
