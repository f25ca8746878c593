/*
 * Stores how many days bills may span when merged, as a non-nullable int bounded by MinValue(0) on
 * both declarations. MergeBillsDayConfig defaults it to 0.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;

namespace CYVIVO.QMS.Configs
{
    [Label("可跨天数配置值")]
    [RootEntity]
    [Serializable]
    public class MergeBillsDayConfigValue : ConfigValue
    {
        /// <summary>
        /// 天数
        /// </summary>      
        [MinValue(0)]
        [Label("天数")]
        public static readonly Property<int> DaysProperty = P<MergeBillsDayConfigValue>.Register(e => e.Days);

        /// <summary>
        /// 天数
        /// </summary>      
        [MinValue(0)]
        [Label("天数")]
        public int Days
        {
            // Days is a plain int and is never null, so Display always returns digits, for example
            // "0" for the default.
            get { return GetProperty(DaysProperty); }
            set { SetProperty(DaysProperty, value); }
        }

        /// <summary>
        /// 显示字段
        /// </summary>
        /// <returns></returns>
        public override string Display() => Days.ToString();
    }
}
