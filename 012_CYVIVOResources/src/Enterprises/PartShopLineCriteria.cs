/*
 * Query object for the relation between departments, shops or lines and cost centers. It holds
 * three optional filters (relation type, name, and whether a cost center exists) as registered
 * nullable properties. Fetch resolves EnterpriseController from the application service container
 * and passes the whole criteria object to CriteriaPartShopLine, whose list it returns.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.CostCenters;
using CYVIVO.Services;

namespace CYVIVO.Resources.Enterprises
{
    [QueryEntity]
    [CYVIVO.ObjectModel.Label("部门与成本中心关系查询实体")]
    [Serializable]
    public class PartShopLineCriteria : Criteria
    {
        [Label("类型")]
        public static readonly Property<PartShopLineType?> PartShopLineTypeProperty = P<PartShopLineCriteria>.Register(e => e.PartShopLineType);

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<PartShopLineCriteria>.Register(e => e.Name);

        /// <summary>
        /// bool? allows three states: true, false, or null when this filter is not set.
        /// </summary>
        [Label("是否存在成本中心")]
        public static readonly Property<bool?> IsCostCenterProperty = P<PartShopLineCriteria>.Register(e => e.IsCostCenter);

        public PartShopLineType? PartShopLineType
        {
            get { return GetProperty(PartShopLineTypeProperty); }
            set { SetProperty(PartShopLineTypeProperty,value); }
        }

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty,value); }
        }

        public bool? IsCostCenter
        {
            get { return GetProperty(IsCostCenterProperty); }
            set { SetProperty(IsCostCenterProperty,value); }
        }

        protected override EntityList Fetch()
        {
            // The controller is resolved on each call and not stored, so the serializable criteria
            // holds no service reference.
            return AppRuntime.Service.Resolve<EnterpriseController>().CriteriaPartShopLine(this);
        }
    }
}
