/*
 * Query object for the DemandMaterial list: it carries an optional demand type plus code and name
 * text filters for product and item, and on fetch hands itself to DemandMaterialService, which
 * builds the list. DemandMaterial names this type in its ConditionQueryType attribute, linking the
 * entity's list queries to these fields.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.DemandMaterials.Services;

namespace CYVIVO.APS.Kitting.DemandMaterials
{
    /// <summary>
    /// 净需求物料规则
    /// </summary>
    [Serializable]
    [QueryEntity]
    [CYVIVO.ObjectModel.LabelAttribute("净需求物料规则查询")]
    public class DemandMaterialCriteria : Criteria
    {
		[CYVIVO.ObjectModel.LabelAttribute("需求类型")]
        public static readonly Property<DemandType?> DemandTypeProperty = P<DemandMaterialCriteria>.Register(e => e.DemandType);

        /// <summary>
        /// 需求类型
        /// </summary>
        public DemandType? DemandType
        {
            get { return GetProperty(DemandTypeProperty); }
            set { SetProperty(DemandTypeProperty, value); }
        }


		[CYVIVO.ObjectModel.LabelAttribute("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<DemandMaterialCriteria>.Register(e => e.ProductCode);

        /// <summary>
        /// 产品编码
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }


		[CYVIVO.ObjectModel.LabelAttribute("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<DemandMaterialCriteria>.Register(e => e.ProductName);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }


		[CYVIVO.ObjectModel.LabelAttribute("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DemandMaterialCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }


		[CYVIVO.ObjectModel.LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DemandMaterialCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }



        protected override EntityList Fetch()
        {
            // Resolves the service from the runtime container on each fetch and passes the whole
            // criteria object, so every filter set above reaches the query; the service's
            // EntityList is returned as is.
            return AppRuntime.Service.Resolve<DemandMaterialService>().GetDemandMaterialList(this);
        }

    }
}
