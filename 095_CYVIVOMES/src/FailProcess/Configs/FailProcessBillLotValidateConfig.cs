/*
 * Defines a module setting that turns the batch check on unqualified material returns on or off
 * and lists the transaction subtypes it covers. The config class supplies a default value with
 * IsEnable set to true, and the value class stores both settings as registered properties. Display
 * renders them as one line of text.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Context;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Util;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.FailProcess.Configs
{
    /// <summary>FailProcess/Config/配置不合格退料批次卡控</summary>
    [DisplayName("配置不合格退料批次卡控")]
    [Description("启用时校验不合格退料批次")]
    public class FailProcessBillLotValidateConfig : ModuleConfig<FailProcessBillLotValidateConfigValue>
    {
        public override FailProcessBillLotValidateConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// This default instance is built once per config object. The value's constructor also sets
        /// IsEnable to true, so any new value starts with the check on.
        /// </summary>
        private readonly FailProcessBillLotValidateConfigValue defaultValue = new FailProcessBillLotValidateConfigValue
        {
            IsEnable = true
        };
    }

    /// <summary>不合格退料批次卡控</summary>
    [Serializable]
    [RootEntity]
    [Label("不合格退料批次卡控")]
    public class FailProcessBillLotValidateConfigValue : ConfigValue
    {
        public FailProcessBillLotValidateConfigValue()
        {
            IsEnable = true;
        }

        /// <summary>是否启用</summary>
        [Label("是否启用")]
        public static readonly Property<bool> IsEnableProperty = P<FailProcessBillLotValidateConfigValue>.Register(e => e.IsEnable);

        /// <summary>是否启用</summary>
        public bool IsEnable
        {
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }

        /// <summary>卡控单据小类</summary>
        [Label("卡控单据小类")]
        public static readonly Property<string> TransactionNamesProperty = P<FailProcessBillLotValidateConfigValue>.Register(e => e.TransactionNames);

        /// <summary>卡控单据小类</summary>
        public string TransactionNames
        {
            // The subtypes are stored as a single free-form string and are not parsed or split
            // here.
            get { return GetProperty(TransactionNamesProperty); }
            set { SetProperty(TransactionNamesProperty, value); }
        }

        public override string Display()
        {
            // The format string and both values go through L10nFormat, and the result is used as
            // the display text.
            return "是否启用:{0};单据小类:{1}".L10nFormat(IsEnable, TransactionNames);
        }
    }
}
