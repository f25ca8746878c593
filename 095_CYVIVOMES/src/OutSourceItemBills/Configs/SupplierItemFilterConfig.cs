/*
 * Declares a module configuration switch for supplier-based item filtering:
 * SupplierItemFilterConfig supplies a default value object whose single boolean IsEnable starts as
 * false, and the value class renders that flag as text through Display.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.ComponentModel;
using CYVIVO.Common.Configs;
namespace CYVIVO.MES.OutSourceItemBills.Configs
{
    [DisplayName("启用供应商物料过滤")]
    [Description("启用供应商物料过滤设置")]
    public class SupplierItemFilterConfig : ModuleConfig<SupplierItemFilterConfigValue>
    {
        /// <summary>
        /// Unless a configured value replaces this default, IsEnable is false and supplier item
        /// filtering stays off.
        /// </summary>
        public override SupplierItemFilterConfigValue DefaultValue { get; } = new SupplierItemFilterConfigValue
        {
            IsEnable = false
        };
    }
    /// <summary>
    /// 启用供应商物料过滤
    /// </summary>
    [Serializable, RootEntity, Label("启用供应商物料过滤")]
    public class SupplierItemFilterConfigValue : ConfigValue
    {
        #region 启用供应商物料过滤
        /// <summary>
        /// 启用供应商物料过滤
        /// </summary>
        [Label("启用供应商物料过滤")]
        public static readonly Property<bool> IsEnableProperty = P<SupplierItemFilterConfigValue>.Register(e => e.IsEnable);

        /// <summary>
        /// 启用
        /// </summary>
        public bool IsEnable { get => GetProperty(IsEnableProperty); set => SetProperty(IsEnableProperty, value); }
        #endregion

        /// <summary>
        /// 显示配置值
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // Uses bool.ToString(), so the displayed text is "True" or "False".
            return IsEnable.ToString();
        }
    }
}
