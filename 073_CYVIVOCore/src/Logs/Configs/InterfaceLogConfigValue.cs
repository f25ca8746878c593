/*
 * Holds the interface log retry maximum as a registered config property and displays it as plain
 * text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Logs.Configs
{
    /// <summary>
    /// 接口配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("接口配置")]
    public class InterfaceLogConfigValue : ConfigValue
    {
        /// <summary>
        /// 重试最大次数
        /// </summary>
        [Label("重试最大次数")]
        public static readonly Property<int> MaxResCountProperty = P<InterfaceLogConfigValue>.Register(e => e.MaxResCount);

        /// <summary>
        /// 重试最大次数
        /// </summary>
        public int MaxResCount
        {
            // MaxResCount is a plain int with no range check here, so zero or negative values are
            // accepted by this class.
            get { return this.GetProperty(MaxResCountProperty); }
            set { this.SetProperty(MaxResCountProperty, value); }
        }

        /// <summary>
        /// 返回值显示格式
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // Display shows just the number, so the default set in InterfaceLogConfig appears as
            // 3.
            return MaxResCount.ToString();
        }
    }
}
