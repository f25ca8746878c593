/*
 * Holds the stored value of the FeiShu sync configuration as one string property.
 * GetFeishuSyncData splits that string on commas and compares each piece with
 * SmomFeishuSyncConfig.ConfigName.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FeiShu.Trancefer.Trancefers
{
    /// <summary>
    /// 回传规则实体类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("回传规则")]
    public class FeishuWebPdaConfigValue : ConfigValue
    {
        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> FeishuSyncIdsProperty = P<FeishuWebPdaConfigValue>.Register(e => e.FeishuSyncIds);

        /// <summary>
        /// 同步规则名称
        /// </summary>
        public string FeishuSyncIds
        {
            // The value is read and written through the registered property, so the framework
            // tracks and persists it; it may be null or empty, which GetFeishuSyncData rejects.
            get { return GetProperty(FeishuSyncIdsProperty); }
            set { SetProperty(FeishuSyncIdsProperty, value); }
        }
    }
}
