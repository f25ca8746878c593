/*
 * A module configuration whose default is an empty value object, which holds a comma-separated
 * list of sale area names that its Display method turns into Chinese labels for internal, abroad
 * and empty areas.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using System;
using System.Linq;
using System.ComponentModel;

namespace CYVIVO.ProductIntfc.Configs
{
    /// <summary>
    /// 模块配置：销售区域
    /// </summary>
    [DisplayName("销售区域配置")]
    [Description("包含的销售区域需要做入库拍照")]
    public class ValidateFeiShuPhotoConfig : ModuleConfig<ValidateFeiShuPhotoConfigValue>
    {       
        /// <summary>
        /// A fresh value leaves Area null, so its Display returns an empty string.
        /// </summary>
        public override ValidateFeiShuPhotoConfigValue DefaultValue { get; } = new ValidateFeiShuPhotoConfigValue();
        public ValidateFeiShuPhotoConfig()
        {
        }
    }
    [Serializable]
    [Label("包含的销售区域需要做入库拍照")]
    [RootEntity]
    public class ValidateFeiShuPhotoConfigValue : ConfigValue
    {
        /// <summary>
        /// 区域
        /// </summary>
        [Label("区域")]
        public static readonly Property<string> AreaProperty = P<ValidateFeiShuPhotoConfigValue>.Register(e => e.Area);

        public string Area { get => GetProperty(AreaProperty); set => this.SetProperty(AreaProperty, value); }

        public override string Display()
        {
            // A null Area counts as empty, and RemoveEmptyEntries drops the blanks that stray or
            // doubled commas leave.
            string[] areaValues = (Area ?? string.Empty).Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
            var type = areaValues.Select(x =>
            {
                // Entries that fail to parse, or parse to none of the three checked members, map
                // to an empty string and are filtered out below.
                if (Enum.TryParse(x.Trim(), out Items.Items.SaleAreaTypeExtendAnd values))
                {
                    if (values == Items.Items.SaleAreaTypeExtendAnd.Internal) return "国内";
                    if (values == Items.Items.SaleAreaTypeExtendAnd.Abroad) return "国外";
                    if (values == Items.Items.SaleAreaTypeExtendAnd.Empty) return "空";
                }
                return string.Empty;
            }).Where(t => !string.IsNullOrWhiteSpace(t)).Distinct();
            // For example, an Area of "Internal, Internal,Abroad" yields "国内,国外", because Distinct
            // drops the repeated label.
            return string.Join(",", type);
        }
    }
}
