/*
 * Query entity for the portal supplier list. It carries a code, a name and a creation-date range
 * as managed properties. When the framework fetches it, it hands itself to
 * PtSupplierController.GetSuppliers, which turns these values into filters and adds the
 * employee-binding rules.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.Portal.Suppliers
{
    /// <summary>
    /// 供应商门户查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("供应商(门户)查询实体")]
    public class PtSupplierCriteria : Criteria
    {
        /// <summary>
        /// 编码属性   
        /// </summary>
        [Label("编码")]
        public static readonly Property<String> CodeProperty = P<PtSupplierCriteria>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>   
        public String Code
        {
            get { return GetProperty<String>(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称属性   
        /// </summary>
        [Label("名称")]
        public static readonly Property<String> NameProperty = P<PtSupplierCriteria>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>   
        public String Name
        {
            // An empty name adds no filter; otherwise suppliers whose name contains this text are
            // kept.
            get { return GetProperty<String>(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<PtSupplierCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            // The begin and end dates are each optional and inclusive. The controller reads both
            // without checking the range itself for null, so a DateRange object should be present.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        /// <summary>
        /// 实体回调
        /// </summary>
        /// <returns>供应商集合</returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the service container on each fetch, and this
            // criteria object is passed through unchanged.
            return Service.Resolve<PtSupplierController>().GetSuppliers(this);
        }
    }
}
