/*
 * Declares the module setting that decides whether an imported feeding list is checked against the
 * product BOM, together with its value entity and that entity's validation.
 * ProductFeedingListCheckConfig hands out a default value whose IsCheck is Yes.
 * ProductFeedingListCheckConfigValue stores IsCheck through a registered managed property, and
 * ProductFeedingListCheckConfigValueConfig declares IsCheck as required.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.MES.FeedingLists.Configs
{
    /// <summary>
    /// 导入料站表时是否与产品BOM进行校验
    /// </summary>
    [DisplayName("导入料站表时是否与产品BOM进行校验")]
    [Description("导入料站表时是否与产品BOM进行校验")]
    public class ProductFeedingListCheckConfig : ModuleConfig<ProductFeedingListCheckConfigValue>
    {
        /// <summary> 
        /// 默认值  
        /// </summary>  
        private readonly ProductFeedingListCheckConfigValue defaultValue = new ProductFeedingListCheckConfigValue
        {
            IsCheck = YesNo.Yes
        };

        /// <summary> 
        /// 默认值  
        /// </summary>  
        public override ProductFeedingListCheckConfigValue DefaultValue
        {
            get
            {
                // The same instance is returned on every read, so a change a caller makes to it is
                // seen by every later read of the default.
                return defaultValue;
            }
        }
    }
    /// <summary>
    /// 导入料站表时是否与产品BOM进行校验
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("导入料站表时是否与产品BOM进行校验")]
    public class ProductFeedingListCheckConfigValue : ConfigValue
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductFeedingListCheckConfigValue()
        {
            // Sets Yes here as well as in the default initializer, so a value created by any path,
            // not just the default, starts out with checking on.
            IsCheck = YesNo.Yes;
        }
        /// <summary>
        /// 是否校验
        /// </summary>
        [Label("是否校验")]
        public static readonly Property<YesNo> IsCheckProperty = P<ProductFeedingListCheckConfigValue>.Register(e => e.IsCheck);
        /// <summary>
        /// 是否校验
        /// </summary>
        public YesNo IsCheck
        {
            get { return GetProperty(IsCheckProperty); }
            set { SetProperty(IsCheckProperty, value); }
        }

        public override string Display()
        {
            // The displayed text comes only from IsCheck, passed through ToLabel.
            return this.IsCheck.ToLabel();
        }
    }

    internal class ProductFeedingListCheckConfigValueConfig : EntityConfig<ProductFeedingListCheckConfigValue>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.AddRule(ProductFeedingListCheckConfigValue.IsCheckProperty, new RequiredRule());
        }
    }
}
