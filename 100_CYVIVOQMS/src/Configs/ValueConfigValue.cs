/*
 * Stores the sample count for quantitative inspection values as a nullable int, which ValueConfig
 * defaults to 5.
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
    [Label("检验值样本数量配置值")]
    [RootEntity]
    [Serializable]
    public class ValueConfigValue : ConfigValue
    {
        /// <summary>
        /// 样本数量
        /// </summary>      
        [Label("样本数量")]
        public static readonly Property<int?> QtyProperty = P<ValueConfigValue>.Register(e => e.Qty);

        /// <summary>
        /// 样本数量
        /// </summary>      
        [Label("样本数量")]
        public int? Qty
        {
            // When Qty is null, Display falls back to "5", the same figure as the ValueConfig
            // default, so Qty = null shows "5" and Qty = 8 shows "8".
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 显示字段
        /// </summary>
        /// <returns></returns>
        public override string Display() => Qty?.ToString() ?? "5";
    }



}
