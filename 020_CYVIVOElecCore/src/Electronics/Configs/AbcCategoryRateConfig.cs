/*
 * Declares a configuration attached to the Item entity that stores one percentage per ABC
 * category, A, B and C, used as a control line for the material attrition rate. The config class
 * returns a fixed default value object. Each rate is a decimal registered as a managed property
 * and read and written through GetProperty and SetProperty. ItemElectronicsController.ItemABCRate
 * reads it through ConfigService and returns the rate for an item's category.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Core.Electronics.Configs
{
    /// <summary>
    /// ABC抛料控制线配置
    /// </summary>
    [DisplayName("ABC分类配置抛料率控制线")]
    [Description("ABC分类配置抛料率控制线")]
    [ConfigForEntity(typeof(CYVIVO.Items.Item))]
    public class AbcCategoryRateConfig : ModuleConfig<AbcCategoryRateConfigValue>
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public override AbcCategoryRateConfigValue DefaultValue
        {
            get
            {
                // Returns the same instance on every call for one config object. It is created
                // alongside the config, so unset rates keep their registered defaults.
                return this.defaultValue;
            }
        }

        /// <summary>
        /// 默认值定义
        /// </summary>
        private AbcCategoryRateConfigValue defaultValue = new AbcCategoryRateConfigValue();
    }

    /// <summary>
    /// 配置文件值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("ABC分类配置抛料率控制线")]
    public class AbcCategoryRateConfigValue : ConfigValue
    {
        /// <summary>
        /// A类抛料率(%)
        /// </summary>
        [Label("A类抛料率(%)")]
        public static readonly Property<decimal> ARateProperty = P<AbcCategoryRateConfigValue>.Register(e => e.ARate);

        /// <summary>
        /// A类抛料率(%)
        /// </summary>
        public decimal ARate
        {
            get
            {
                // The rate is kept in the registered ARateProperty rather than a field, so the
                // managed property system stores it.
                return this.GetProperty(ARateProperty);
            }

            set
            {
                // Writes go through SetProperty so the change is tracked on the registered
                // property.
                this.SetProperty(ARateProperty, value);
            }
        }

        /// <summary>
        /// B类抛料率(%)
        /// </summary>
        [Label("B类抛料率(%)")]
        public static readonly Property<decimal> BRateProperty = P<AbcCategoryRateConfigValue>.Register(e => e.BRate);

        /// <summary>
        /// B类抛料率(%)
        /// </summary>
        public decimal BRate
        {
            get
            {
                // Same storage pattern, keyed by BRateProperty.
                return this.GetProperty(BRateProperty);
            }

            set
            {
                this.SetProperty(BRateProperty, value);
            }
        }

        /// <summary>
        /// C类抛料率(%)
        /// </summary>
        [Label("C类抛料率(%)")]
        public static readonly Property<decimal> CRateProperty = P<AbcCategoryRateConfigValue>.Register(e => e.CRate);

        /// <summary>
        /// C类抛料率(%)
        /// </summary>
        public decimal CRate
        {
            get
            {
                // Same storage pattern, keyed by CRateProperty.
                return this.GetProperty(CRateProperty);
            }

            set
            {
                this.SetProperty(CRateProperty, value);
            }
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <returns>显示</returns>
        public override string Display()
        {
            // Adds labels and percent signs in A, B, C order; for example, rates 1.5, 2 and 0 show
            // as "A类：1.5%;B类：2%;C类：0%".
            return "A类：" + this.ARate.ToString() + "%;B类：" + this.BRate.ToString() + "%;C类：" + this.CRate.ToString() + "%";
        }
    }
}
