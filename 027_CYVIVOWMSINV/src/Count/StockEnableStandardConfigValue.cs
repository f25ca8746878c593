/*
 * Stored value of the standard-item count granularity setting: a single IsEnable flag held through
 * a registered property, shown by Display as yes or no.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;


namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 配置值实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("是否启用标品盘点细度")]
    public class StockEnableStandardConfigValue : ConfigValue
    {
        /// <summary>
        /// 是否启用标品盘点细度
        /// </summary>
        [Label("启用标品盘点细度")]
        public static readonly Property<bool> IsEnableProperty = P<StockEnableStandardConfigValue>.Register(e => e.IsEnable);
        /// <summary>
        /// 是否启用标品盘点细度
        /// </summary>
        public bool IsEnable
        {
            get { return GetProperty(IsEnableProperty); }
            set { SetProperty(IsEnableProperty, value); }
        }


        /// <summary>
        /// Returns "是" when the flag is enabled and "否" otherwise.
        /// </summary>
        public override string Display()
        {
            return IsEnable ? "是" : "否";
        }
    }
}
