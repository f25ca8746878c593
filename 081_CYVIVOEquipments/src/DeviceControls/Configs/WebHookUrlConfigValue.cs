/*
 * Stores three webhook URLs, one for each kind of alert: the feeder recipe anomaly, the feeding
 * label check result anomaly and the energy interface anomaly. Each URL is a registered string
 * property that starts empty. Display gives a localized one-line summary.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.DeviceControls.Configs
{
    /// <summary>
    /// 企业微信群Url配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("企业微信群Url配置值")]
    public class WebHookUrlConfigValue : ConfigValue
    {
        /// <summary>
        /// All three URLs start as empty strings instead of null, so a value that was never set
        /// still reads as empty text.
        /// </summary>
        public WebHookUrlConfigValue()
        {
            this.SlWebHookUrl = string.Empty;
            this.LabelWebHookUrl = string.Empty;
            this.ECEMSUrl = string.Empty;
        }

        /// <summary>
        /// 上料机配方异常提示Url
        /// </summary>
        [Label("上料机配方异常提示Url")]
        public static readonly Property<string> SlWebHookUrlProperty =
            P<WebHookUrlConfigValue>.Register(e => e.SlWebHookUrl);

        public string SlWebHookUrl
        {
            get { return GetProperty(SlWebHookUrlProperty); }
            set { SetProperty(SlWebHookUrlProperty, value); }
        }

        /// <summary>
        /// 上料采集标签检验结果异常提示Url
        /// </summary>
        [Label("上料采集标签检验结果异常提示Url")]
        public static readonly Property<string> LabelWebHookUrlProperty =
            P<WebHookUrlConfigValue>.Register(e => e.LabelWebHookUrl);

        /// <summary>
        /// This works the same way as SlWebHookUrl, but it is stored under its own registered
        /// property.
        /// </summary>
        public string LabelWebHookUrl
        {
            get { return GetProperty(LabelWebHookUrlProperty); }
            set { SetProperty(LabelWebHookUrlProperty, value); }
        }

        /// <summary>
        /// 能源接口异常提示Url
        /// </summary>
        [Label("能源接口异常提示Url")]
        public static readonly Property<string> ECEMSUrlProperty =
            P<WebHookUrlConfigValue>.Register(e => e.ECEMSUrl);

        public string ECEMSUrl
        {
            get { return GetProperty(ECEMSUrlProperty); }
            set { SetProperty(ECEMSUrlProperty, value); }
        }
        /// <summary>
        /// 显示
        /// </summary>
        public override string Display()
        {
            // Only SlWebHookUrl goes into the summary, as the single argument to the localized
            // format string. LabelWebHookUrl and ECEMSUrl do not appear.
            return "上料机配方异常提示Url:{0}".L10nFormat(this.SlWebHookUrl);
        }
    }
}
