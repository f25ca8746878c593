/*
 * Defines the QR code parse rule entity: a code, name, separator and enabled flag, plus a lazily
 * loaded list of detail rows that say which segment holds which field. The controller reads only
 * enabled rules, splits the code on Separator and fills fields from the details, so a rule with no
 * separator or no usable detail is skipped there.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.QrCodeParseRules
{
    /// <summary>
    /// 二维码解析规则：二维码按分隔符分段，明细给出各字段所在的段
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("二维码解析规则")]
    [DisplayMember(nameof(Code))]
    public class QrCodeParseRule : DataEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<QrCodeParseRule>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<QrCodeParseRule>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Matched as a whole string, not per character, when the code is split; for example '||'
        /// splits 'a||b' into 'a' and 'b'.
        /// </summary>
        [Label("分隔符")]
        public static readonly Property<string> SeparatorProperty = P<QrCodeParseRule>.Register(e => e.Separator);
        /// <summary>
        /// 分隔符
        /// </summary>
        public string Separator
        {
            get { return GetProperty(SeparatorProperty); }
            set { SetProperty(SeparatorProperty, value); }
        }

        [Label("启用")]
        public static readonly Property<bool> IsEnabledProperty = P<QrCodeParseRule>.Register(e => e.IsEnabled);
        /// <summary>
        /// 启用
        /// </summary>
        public bool IsEnabled
        {
            get { return GetProperty(IsEnabledProperty); }
            set { SetProperty(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Loaded on first access through GetLazyList; the controller eager-loads it, so each
        /// rule's details arrive with the rule query.
        /// </summary>
        public static readonly ListProperty<EntityList<QrCodeParseRuleDetail>> QrCodeParseRuleDetailListProperty = P<QrCodeParseRule>.RegisterList(e => e.QrCodeParseRuleDetailList);
        /// <summary>
        /// 解析明细（各字段所在的段）
        /// </summary>
        public EntityList<QrCodeParseRuleDetail> QrCodeParseRuleDetailList
        {
            get { return GetLazyList(QrCodeParseRuleDetailListProperty); }
        }
    }

    internal class QrCodeParseRuleConfig : EntityConfig<QrCodeParseRule>
    {
        protected override void ConfigMeta()
        {
            // MapTable is called without a name, unlike the other configs, so the table name comes
            // from the framework's default.
            Meta.MapTable().MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
