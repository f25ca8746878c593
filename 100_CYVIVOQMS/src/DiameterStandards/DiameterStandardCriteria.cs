/*
 * Query object for the diameter standard list, holding an optional product-model fragment and an
 * optional creation date range. Fetch resolves DiameterStandardController from the service
 * container and passes this instance to GetList. That method turns each filled value into a
 * filter.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Serialization;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.QMS.DiameterStandards
{
    [Serializable]
    [QueryEntity]
    [Label("卷径标准查询实体")]
    public class DiameterStandardCriteria : Criteria
    {
        [Label("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<DiameterStandardCriteria>.Register(c => c.ProductModel);

        public string ProductModel
        {
            get { return this.GetProperty(ProductModelProperty); }
            set { this.SetProperty(ProductModelProperty, value); }
        }

        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<DiameterStandardCriteria>.Register(c => c.CreateDate);

        public DateRange CreateDate
        {
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }




        /// <summary>
        /// Because the criteria pass themselves, their paging info and both filters reach GetList
        /// unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            var ctl = AppRuntime.Service.Resolve<DiameterStandardController>();
            return ctl.GetList(this);
        }
    }
}
