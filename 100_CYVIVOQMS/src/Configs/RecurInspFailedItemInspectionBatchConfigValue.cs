/*
 * Stores, as a nullable int, how many later batches keep loading a recurring-inspection item after
 * it fails. RecurInspFailedItemInspectionBatchConfig defaults it to 3.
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
    [Label("周期检项目不合格时连续检验批次配置值")]
    [RootEntity]
    [Serializable]
    public class RecurInspFailedItemInspectionBatchConfigValue : ConfigValue
    {
        /// <summary>
        /// 连续不合格批次
        /// </summary>      
        [Label("连续不合格批次")]
        public static readonly Property<int?> FailedBatchProperty = P<RecurInspFailedItemInspectionBatchConfigValue>.Register(e => e.FailedBatch);

        /// <summary>
        /// 连续不合格批次
        /// </summary>      
        [Label("连续不合格批次")]
        public int? FailedBatch
        {
            // No lower bound is declared here, unlike Days in MergeBillsDayConfigValue, and a null
            // FailedBatch makes Display return an empty string.
            get { return GetProperty(FailedBatchProperty); }
            set { SetProperty(FailedBatchProperty, value); }
        }


        /// <summary>
        /// 显示字段
        /// </summary>
        /// <returns></returns>
        public override string Display() => FailedBatch.ToString();
    }
}
