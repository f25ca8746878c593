/*
 * Stores one nullable count: how many later batches get a warning after an inspection item fails.
 * FailedItemWarningConfig supplies 3 as the default.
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
    [Label("不合格项目提醒批次配置值")]
    [RootEntity]
    [Serializable]
    public class FailedItemWarningConfigValue : ConfigValue
    {
        /// <summary>
        /// 提醒次数
        /// </summary>      
        [Label("提醒次数")]
        public static readonly Property<int?> WarningQtyProperty = P<FailedItemWarningConfigValue>.Register(e => e.WarningQty);

        /// <summary>
        /// 提醒次数
        /// </summary>      
        [Label("提醒次数")]
        public int? WarningQty
        {
            // WarningQty is int?, so it may be null; Display then returns the empty string from a
            // null Nullable.ToString(), while 3 shows as "3".
            get { return GetProperty(WarningQtyProperty); }
            set { SetProperty(WarningQtyProperty, value); }
        }

        /// <summary>
        /// 显示字段
        /// </summary>
        /// <returns></returns>
        public override string Display() => WarningQty.ToString();
    }
}
