/*
 * Groups several ASN switches into one value: automatic inspection, control of the expected
 * quantity, label-import generation, and an hour limit for cancelling receipt. Display joins the
 * three flags with semicolons. AsnIsEnabelConfig supplies a default with inspection off and the
 * other two flags on.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.Configs
{
    [RootEntityAttribute]
    [Label("ASN启用规则配置")]
    [Serializable]
    public class AsnIsEnabelConfigValue : ConfigValue
    {
        /// <summary>
        /// Turns import on as soon as the object is constructed, so even a value built outside the
        /// config default starts with AsnIsImportRule set to true.
        /// </summary>
        public AsnIsEnabelConfigValue()
        {
            AsnIsImportRule = true;
        }

        //QMS报检
        [Label("是否自动报检")]
        public static readonly Property<bool> AsnQmsRuleProperty = P<AsnIsEnabelConfigValue>.Register(e => e.AsnQmsRule);
        public bool AsnQmsRule
        {
            get { return GetProperty(AsnQmsRuleProperty); }
            set { SetProperty(AsnQmsRuleProperty, value); }
        }

        //是否控制预期数
        [Label("是否控制预期数")]
        public static readonly Property<bool> IsUpExpectQtyProperty = P<AsnIsEnabelConfigValue>.Register(e => e.IsUpExpectQty);
        public bool IsUpExpectQty
        {
            get { return GetProperty(IsUpExpectQtyProperty); }
            set { SetProperty(IsUpExpectQtyProperty, value); }
        }

        //生成标签导入功能
        [Label("生成标签导入启用")]
        public static readonly Property<bool> AsnIsImportRuleProperty = P<AsnIsEnabelConfigValue>.Register(e => e.AsnIsImportRule);
        public bool AsnIsImportRule
        {
            get { return GetProperty(AsnIsImportRuleProperty); }
            set { SetProperty(AsnIsImportRuleProperty, value); }
        }

        /// <summary>
        /// 取消收货时间限制(H)
        /// </summary>
        [MinValue(0)]
        [Label("取消收货时间限制(H)")]
        public static readonly Property<int> CancelTimeLimitProperty = P<AsnIsEnabelConfigValue>.Register(e => e.CancelTimeLimit);
        /// <summary>
        /// The label gives the unit as hours. MinValue(0) declares zero as the lowest accepted
        /// value. The default initializer does not set this limit.
        /// </summary>
        public int CancelTimeLimit
        {
            get { return GetProperty(CancelTimeLimitProperty); }
            set { SetProperty(CancelTimeLimitProperty, value); }
        }

        /// <summary>
        /// Lists the flags in this order: inspection, expected quantity, import. Each flag is
        /// followed by ';', and CancelTimeLimit is not shown. The default value therefore displays
        /// as "False;True;True;".
        /// </summary>
        public override string Display()
        {
            return AsnQmsRule.ToString() + ";" + IsUpExpectQty.ToString() + ";" + AsnIsImportRule.ToString() + ";";
        }
    }


    [DisplayName("ASN是否启用配置")]
    [Description("ASN是否启用配置")]
    public class AsnIsEnabelConfig : ModuleConfig<AsnIsEnabelConfigValue>
    {
        /// <summary>
        /// IsUpExpectQty defaults to true here. AsnParamConfig defaults the same-named flag to
        /// false.
        /// </summary>
        private readonly AsnIsEnabelConfigValue defaultValue = new AsnIsEnabelConfigValue
        {
            AsnQmsRule = false,
            IsUpExpectQty = true,
            AsnIsImportRule = true
        };

        public override AsnIsEnabelConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
 
    }
}
