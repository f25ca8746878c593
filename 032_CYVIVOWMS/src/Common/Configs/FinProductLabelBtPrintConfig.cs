/*
 * Defines module configuration entries for label printing, humidity units, mixed packing and
 * production batch numbering. Each entry is a pair: a ModuleConfig<T> subclass and a ConfigValue
 * subclass. The ModuleConfig side only supplies DefaultValue, a single instance built by a field
 * initializer when the config object is constructed and returned by reference on every read. The
 * ConfigValue side holds the settings as registered managed properties, either plain values or
 * id/entity reference pairs to PrintTemplate and NumberRule. It overrides Display to give a short
 * text for the setting, localized through L10N where that text is fixed.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Common;
using CYVIVO.WMS;
using CYVIVO.Common.Prints;
using CYVIVO.Common.NumberRules;
using CYVIVO.Web;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Common.Configs
{
    /// <summary>
    /// 箱标签，蓝牙指令模板配置
    /// </summary>
    [DisplayName("箱标签-蓝牙指令模板配置")]
    [Description("箱标签-蓝牙指令模板配置")]
    public class FinProductLabelBtPrintConfig : ModuleConfig<FinProductLabelBtPrintConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override FinProductLabelBtPrintConfigValue DefaultValue
        {
            // Returns the same instance on every call, so any change a caller makes to it is seen
            // by every later reader of the default.
            get { return this.defaultValue; }
        }
        /// <summary>
        /// Holds no template text, whereas PackingLabelExBtPrintConfig ships a complete label
        /// script as its default; neither default falls back to the other.
        /// </summary>
        private readonly FinProductLabelBtPrintConfigValue defaultValue = new FinProductLabelBtPrintConfigValue()
        {
            BtTemplate = ""
        };
    }

    /// <summary>
    /// 箱标签，蓝牙指令模板配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("箱标签-蓝牙指令模板")]
    public class FinProductLabelBtPrintConfigValue : ConfigValue
    {
        /// <summary>
        /// 蓝牙指令模板
        /// </summary>
        [Label("蓝牙指令模板")]
        public static readonly Property<string> BtTemplateProperty = P<FinProductLabelBtPrintConfigValue>.Register(e => e.BtTemplate);
        /// <summary>
        /// Stored through BtTemplateProperty rather than a backing field, so the value is read and
        /// written by that registered key in the base class's property store.
        /// </summary>
        public string BtTemplate
        {
            get { return GetProperty(BtTemplateProperty); }
            // Getter and setter must use the same static registration for a written value to be
            // read back.
            set { SetProperty(BtTemplateProperty, value); }
        }

        /// <summary>
        /// Shows fixed localized text meaning Bluetooth command rather than the template itself, so
        /// two values with different templates display the same.
        /// </summary>
        public override string Display()
        {
            return "蓝牙指令".L10N();
        }
    }

    /// <summary>
    /// 湿度单位类型
    /// </summary>
    [DisplayName("湿度单位类型")]
    [Description("用于选择湿度单位类型,具体类型请参考快码中UNIT_TYPE")]
    public class HumidityUnitNoConfig : ModuleConfig<HumidityUnitNoConfigValue>
    {
        /// <summary>
        /// 配置默认值
        /// </summary>
        private readonly HumidityUnitNoConfigValue defaultValue = new HumidityUnitNoConfigValue()
        {
        };
        /// <summary>
        /// 默认值
        /// </summary>
        public override HumidityUnitNoConfigValue DefaultValue
        {
            // The default object above sets no property, so HumidityTypeCode keeps whatever
            // default its registration gives.
            get { return this.defaultValue; }
        }
    }

    /// <summary>
    /// 湿度单位类型
    /// </summary>
    [Serializable]
    [RootEntity]
    public class HumidityUnitNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 湿度单位类型
        /// </summary>
        [Label("单位类型")]
        [MaxLength(80)]
        public static readonly Property<string> HumidityTypeCodeProperty = P<HumidityUnitNoConfigValue>.Register(e => e.HumidityTypeCode);
        /// <summary>
        /// 湿度单位类型
        /// </summary>
        public string HumidityTypeCode
        {
            get { return GetProperty(HumidityTypeCodeProperty); }
            set { SetProperty(HumidityTypeCodeProperty, value); }
        }
        /// <summary>
        /// Returns the stored code as is, with no localization and no substitute text when nothing
        /// was set, unlike the other Display overrides here, which use fixed text or NIL.
        /// </summary>
        public override string Display()
        {
            return HumidityTypeCode;
        }
    }

    /// <summary>
    /// 蓝牙指令模板配置
    /// </summary>
    [DisplayName("蓝牙指令模板配置")]
    [Description("蓝牙指令模板配置")]
    public class PackingLabelExBtPrintConfig : ModuleConfig<PackingLabelExBtPrintConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override PackingLabelExBtPrintConfigValue DefaultValue
        {
            // Same shared-instance behaviour as the other DefaultValue getters: every caller
            // receives the one object created with this config.
            get { return this.defaultValue; }
        }
        /// <summary>
        /// The default is a ZPL label program: ^XA opens and ^XZ closes the label, and each
        /// ^FD...^FS pair is one printed field. Brace tokens such as {ItemCode}, {Qty} and
        /// {BarCode} are plain text in this string; nothing in this class replaces them, so any
        /// renaming must match whatever fills them. {BarCode} appears twice, once as QR code data
        /// after ^BQ and once as readable text, and ^PQ1 asks for one copy.
        /// </summary>
        private readonly PackingLabelExBtPrintConfigValue defaultValue = new PackingLabelExBtPrintConfigValue()
        {
            BtTemplate = "^XA\r\n^MNW\r\n^JUS\r\n^CWJ,E:HANS.TTF^FS\r\n^CI26\r\n^LH0,30\r\n^FT0,10^AJ,30,30^FB580,1,0,C^FD物料标签^FS\r\n^FO10,30^AJ,30,30,^FD物料:{ItemCode}^FS\r\n^FO10,90^AJ,30,30,^FD名称:{ItemName}^FS\r\n^FO80,120^AJ,30,30,^FD{ItemName2}^FS\r\n^FO10,150^AJ,30,30,^FD数量:{Qty}^FS\r\n^FO10,210^AJ,30,30,^FD产批:{ProductBatch}^FS\r\n^FO300,210^AJ,30,30,^FD包装:{Type}^FS\r\n^FO10,270^AJ,30,30,^FD生产:{ProductDate}^FS\r\n^FO300,270^AJ,30,30,^FD失效:{InvDate}^FS\r\n^FO10,330^AJ,30,30,^FD单号:{AsnNo}^FS\r\n^FO300,330^AJ,30,30,^FD创建:{CreateDate}^FS\r\n^FO10,390^AJ,30,30,^FD厂商:{SupplierName}^FS\r\n^FO340,20\r\n^BQ,2,6\r\n^FDMM,A{BarCode}^FS\r\n^FO320,170^AJ,25,25,^FD{BarCode}^FS\r\n^PQ1\r\n^XZ"
        };
    }

    /// <summary>
    /// 蓝牙指令模板配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("蓝牙指令模板")]
    public class PackingLabelExBtPrintConfigValue : ConfigValue
    {
        /// <summary>
        /// 蓝牙指令模板
        /// </summary>
        [Label("蓝牙指令模板")]
        public static readonly Property<string> BtTemplateProperty = P<PackingLabelExBtPrintConfigValue>.Register(e => e.BtTemplate);
        /// <summary>
        /// Same storage pattern as FinProductLabelBtPrintConfigValue.BtTemplate, but registered on
        /// this type, so the two templates are stored independently.
        /// </summary>
        public string BtTemplate
        {
            get { return GetProperty(BtTemplateProperty); }
            set { SetProperty(BtTemplateProperty, value); }
        }
        /// <summary>
        /// Like the box-label value, shows fixed localized text whatever the template contains.
        /// </summary>
        public override string Display()
        {
            return "蓝牙指令".L10N();
        }
    }

    /// <summary>
    /// 默认内包打印模板配置
    /// </summary>
    [DisplayName("默认内包打印模板配置")]
    [Description("默认内包打印模板配置")]
    public class PackingLabelExInPrintConfig : ModuleConfig<PackingLabelExInPrintConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override PackingLabelExInPrintConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
        /// <summary>
        /// Starts with null assigned to the inner-package template, the case Display reports as
        /// NIL.
        /// </summary>
        private readonly PackingLabelExInPrintConfigValue defaultValue = new PackingLabelExInPrintConfigValue()
        {
            LabelTemplate = null
        };
    }

    /// <summary>
    /// 默认内包打印模板配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("默认内包打印模板配置")]
    public class PackingLabelExInPrintConfigValue : ConfigValue
    {
        /// <summary>
        /// 默认内包打印模板
        /// </summary>
        [Label("默认内包打印模板")]
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<PackingLabelExInPrintConfigValue>.RegisterRefId(e => e.LabelTemplateId);
        /// <summary>
        /// 默认内包打印模板
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<PackingLabelExInPrintConfigValue>.RegisterRef(e => e.LabelTemplate, LabelTemplateIdProperty);
        /// <summary>
        /// 默认内包打印模板
        /// </summary>
        public double? LabelTemplateId
        {
            // Nullable id of the referenced PrintTemplate, registered as the id half of the
            // LabelTemplate reference pair.
            get { return GetRefNullableId<double>(LabelTemplateIdProperty); }
            set { SetRefNullableId(LabelTemplateIdProperty, value); }
        }
        /// <summary>
        /// 默认内包打印模板
        /// </summary>
        public PrintTemplate LabelTemplate
        {
            // Entity half of the reference; RegisterRef was given LabelTemplateIdProperty, which
            // ties this entity property to that id property.
            get { return GetRefEntity(LabelTemplateProperty); }
            set { SetRefEntity(LabelTemplateProperty, value); }
        }

        /// <summary>
        /// Checks the entity rather than LabelTemplateId and returns the untranslated text NIL when
        /// it is null; otherwise the base class produces the text.
        /// </summary>
        public override string Display()
        {
            if (LabelTemplate == null) return "NIL";
            return base.Display();
        }
    }

    /// <summary>
    /// 混包限制配置
    /// </summary>
    [DisplayName("混包限制配置")]
    [Description("用于混包限制配置")]
    public class PackingLabelExIsMixConfig : ModuleConfig<PackingLabelExIsMixConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override PackingLabelExIsMixConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }

        /// <summary>
        /// Mixed-item packing is off unless a stored value turns it on.
        /// </summary>
        private readonly PackingLabelExIsMixConfigValue defaultValue = new PackingLabelExIsMixConfigValue()
        {
            IsMixItemPacking = false                   //是否允许混物料包装
        };
    }

    /// <summary>
    /// 混包限制配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("混包限制配置值")] 
    public class PackingLabelExIsMixConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否允许混物料包装
        /// </summary>
        [Label("是否允许混物料包装")]
        public static readonly Property<bool> IsMixItemPackingProperty = P<PackingLabelExIsMixConfigValue>.Register(e => e.IsMixItemPacking);
        /// <summary>
        /// 是否允许混物料包装
        /// </summary>
        public bool IsMixItemPacking
        {
            get { return GetProperty(IsMixItemPackingProperty); }
            set { SetProperty(IsMixItemPackingProperty, value); }
        }
        /// <summary>
        /// Maps the flag to localized 是 (yes) or 否 (no); for example, the default value false
        /// displays as 否.
        /// </summary>
        public override string Display()
        {
            if (this.IsMixItemPacking)
                return "是".L10N();
            else
                return "否".L10N();
        }
    }

    /// <summary>
    /// 默认外包打印模板配置
    /// </summary>
    [DisplayName("默认外包打印模板配置")]
    [Description("默认外包打印模板配置")]
    public class PackingLabelExOutPrintConfig : ModuleConfig<PackingLabelExOutPrintConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override PackingLabelExOutPrintConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
        /// <summary>
        /// Like the inner-package config, starts with null assigned to the outer-package template,
        /// the case Display reports as NIL.
        /// </summary>
        private readonly PackingLabelExOutPrintConfigValue defaultValue = new PackingLabelExOutPrintConfigValue()
        {
            LabelTemplate = null
        };
    }

    /// <summary>
    /// 默认外包打印模板配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("默认外包打印模板配置")]
    public class PackingLabelExOutPrintConfigValue : ConfigValue
    {
        /// <summary>
        /// 默认外包打印模板
        /// </summary>
        [Label("默认外包打印模板")]
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<PackingLabelExOutPrintConfigValue>.RegisterRefId(e => e.LabelTemplateId);
        /// <summary>
        /// 默认外包打印模板
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<PackingLabelExOutPrintConfigValue>.RegisterRef(e => e.LabelTemplate, LabelTemplateIdProperty);
        /// <summary>
        /// 默认外包打印模板
        /// </summary>
        public double? LabelTemplateId
        {
            // Id half of the outer-package template reference, paired with LabelTemplate the same
            // way as in PackingLabelExInPrintConfigValue.
            get { return GetRefNullableId<double>(LabelTemplateIdProperty); }
            set { SetRefNullableId(LabelTemplateIdProperty, value); }
        }
        /// <summary>
        /// 默认外包打印模板
        /// </summary>
        public PrintTemplate LabelTemplate
        {
            get { return GetRefEntity(LabelTemplateProperty); }
            set { SetRefEntity(LabelTemplateProperty, value); }
        }

        /// <summary>
        /// Same rule as the inner-package value: a null LabelTemplate yields NIL, otherwise
        /// base.Display decides.
        /// </summary>
        public override string Display()
        {
            if (LabelTemplate == null) return "NIL";
            return base.Display();
        }
    }


    /// <summary>
    /// 标签生成配置
    /// </summary>
    [DisplayName("标签生成配置")]
    [Description("用于标签编码和打印模板配置")]
    public class PackingLabelExPrintConfig : ModuleConfig<PackingLabelExPrintConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override PackingLabelExPrintConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
        /// <summary>
        /// Only the mixed-package template is assigned; the other three references are left at
        /// their registered defaults.
        /// </summary>
        private readonly PackingLabelExPrintConfigValue defaultValue = new PackingLabelExPrintConfigValue()
        {
            MixLabelTemplate = null
        };
    }

    /// <summary>
    /// 标签生成配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("标签生成配置")]
    public class PackingLabelExPrintConfigValue : ConfigValue
    {
        /// <summary>
        /// 混包打印模板
        /// </summary>
        [Label("混包打印模板")]
        public static readonly IRefIdProperty MixLabelTemplateIdProperty = P<PackingLabelExPrintConfigValue>.RegisterRefId(e => e.MixLabelTemplateId);
        /// <summary>
        /// 混包打印模板
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> MixLabelTemplateProperty = P<PackingLabelExPrintConfigValue>.RegisterRef(e => e.MixLabelTemplate, MixLabelTemplateIdProperty);
        /// <summary>
        /// 混包打印模板
        /// </summary>
        public double? MixLabelTemplateId
        {
            // Id of the mixed-package PrintTemplate, paired with MixLabelTemplate through
            // RegisterRef.
            get { return GetRefNullableId<double>(MixLabelTemplateIdProperty); }
            set { SetRefNullableId(MixLabelTemplateIdProperty, value); }
        }
        /// <summary>
        /// 混包打印模板
        /// </summary>
        public PrintTemplate MixLabelTemplate
        {
            get { return GetRefEntity(MixLabelTemplateProperty); }
            set { SetRefEntity(MixLabelTemplateProperty, value); }
        }
        /// <summary>
        /// 混包编码规则
        /// </summary>
        [Label("混包编码规则")]
        public static readonly IRefIdProperty MixNumberRuleIdProperty = P<PackingLabelExPrintConfigValue>.RegisterRefId(e => e.MixNumberRuleId);
        /// <summary>
        /// 混包编码规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> MixBacodeRuleProperty = P<PackingLabelExPrintConfigValue>.RegisterRef(e => e.MixBacodeRule, MixNumberRuleIdProperty);
        /// <summary>
        /// 混包编码规则
        /// </summary>
        public double? MixNumberRuleId
        {
            // The mixed-package rule id is registered as MixNumberRuleIdProperty while its entity
            // property is MixBacodeRule; the two names belong to one reference pair.
            get { return GetRefNullableId<double>(MixNumberRuleIdProperty); }
            set { SetRefNullableId(MixNumberRuleIdProperty, value); }
        }
        /// <summary>
        /// 混包编码规则
        /// </summary>
        public NumberRule MixBacodeRule
        {
            get { return GetRefEntity(MixBacodeRuleProperty); }
            set { SetRefEntity(MixBacodeRuleProperty, value); }
        }
        /// <summary>
        /// 默认打印模板
        /// </summary>
        [Label("默认打印模板")]
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<PackingLabelExPrintConfigValue>.RegisterRefId(e => e.LabelTemplateId);
        /// <summary>
        /// 默认打印模板
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<PackingLabelExPrintConfigValue>.RegisterRef(e => e.LabelTemplate, LabelTemplateIdProperty);
        /// <summary>
        /// 默认打印模板
        /// </summary>
        public double? LabelTemplateId
        {
            // Default print template reference, kept separate from MixLabelTemplate.
            get { return GetRefNullableId<double>(LabelTemplateIdProperty); }
            set { SetRefNullableId(LabelTemplateIdProperty, value); }
        }
        /// <summary>
        /// 默认打印模板
        /// </summary>
        public PrintTemplate LabelTemplate
        {
            get { return GetRefEntity(LabelTemplateProperty); }
            set { SetRefEntity(LabelTemplateProperty, value); }
        }
        /// <summary>
        /// 默认编码规则
        /// </summary>
        [Label("默认编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<PackingLabelExPrintConfigValue>.RegisterRefId(e => e.NumberRuleId);
        /// <summary>
        /// 默认编码规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<PackingLabelExPrintConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        /// <summary>
        /// 默认编码规则
        /// </summary>
        public double? NumberRuleId
        {
            // Default number rule reference, kept separate from the mixed-package rule.
            get { return GetRefNullableId<double>(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        /// <summary>
        /// 默认编码规则
        /// </summary>
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// Only the mixed-package template is checked. With MixLabelTemplate null the result is NIL
        /// even when LabelTemplate, NumberRule or MixBacodeRule are set; otherwise the template's
        /// FileName is shown.
        /// </summary>
        public override string Display()
        {
            if (MixLabelTemplate == null) return "NIL";
            return MixLabelTemplate.FileName;
        }
    }

    /// <summary>
    /// 生产批次生成规则配置
    /// </summary>
    [DisplayName("生产批次生成规则配置")]
    [Description("用于选择生产批次生成规则配置的具体规则,具体规则详细请在编码规则进行配置")]
    public class ProductBatchNoConfig : ModuleConfig<ProductBatchNoConfigValue>
    {
        /// <summary>
        /// 配置默认值
        /// </summary>
        private readonly ProductBatchNoConfigValue defaultValue = new ProductBatchNoConfigValue()
        {
            ProductBatchNoRule = null,
        };
        /// <summary>
        /// 默认值
        /// </summary>
        public override ProductBatchNoConfigValue DefaultValue
        {
            // Returns the single instance built with ProductBatchNoRule assigned null, shared by
            // every caller.
            get { return this.defaultValue; }
        }
    }

}
