/*
 * Carries the filters for the forecast list: an optional factory, an optional process and a date
 * range. When fetched, it hands itself to ProductQtyPredictController.GetProductQtyPredictList,
 * which applies each filter only when it is set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Rbac;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.MES.ProductQtyPredicts
{
    /// <summary>
    /// 当日开机及产量预测查询实体
    /// </summary>
    [QueryEntity]
    [Label("当日开机及产量预测查询实体")]
    [Serializable]
    public class ProductQtyPredictCriteria : Criteria
    {
        #region FactoryId
        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<ProductQtyPredictCriteria>.RegisterRefId<double>(e => e.FactoryId);

        /// <summary>
        /// 工厂
        /// </summary>
        public double? FactoryId
        {
            // Null means no factory was chosen; the controller also ignores zero or negative ids.
            get { return GetRefNullableId(FactoryIdProperty); }
            set { this.SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<ProductQtyPredictCriteria>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// 工厂
        /// </summary>
        public Enterprise Factory
        {
            // Factory is registered on FactoryIdProperty, so it reads the Enterprise for the
            // stored id.
            get { return GetRefEntity(FactoryProperty); }
            set { this.SetRefEntity(FactoryProperty, value); }
        }
        #endregion
        #region ProcessId
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProductQtyPredictCriteria>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// 工序
        /// </summary>
        public double? ProcessId
        {
            // Follows the same rule as FactoryId: a null, zero or negative id leaves the process
            // unfiltered.
            get { return GetRefNullableId(ProcessIdProperty); }
            set { this.SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProductQtyPredictCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
        #endregion
        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateRange> ProductDateProperty = P<ProductQtyPredictCriteria>.Register(e => e.ProductDate);
        /// <summary>
        /// 日期
        /// </summary>
        public DateRange ProductDate
        {
            // The range's BeginValue and EndValue are each optional and both are inclusive in the
            // query. A null range applies no date filter.
            get { return GetProperty(ProductDateProperty); }
            set { this.SetProperty(ProductDateProperty, value); }
        }


        /// <summary>
        /// Resolves the controller from the service container and passes this instance, so paging
        /// and all filters come from the current criteria.
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ProductQtyPredictController>().GetProductQtyPredictList(this);
        }
    }
}
