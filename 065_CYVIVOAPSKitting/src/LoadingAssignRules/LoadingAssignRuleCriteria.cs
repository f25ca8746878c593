/*
 * Holds the search fields for the lead-time rule list and, when asked to fetch, passes itself to
 * LoadingAssignRuleService. The fields mirror the rule's references but are all optional: factory,
 * product model and process tech as nullable ids, plus item code and item name as free text.
 * LoadingAssignRuleDao's overload that takes this class reads each field only when it has a value,
 * applies the text fields as substring tests on a joined Item, and pages by PagingInfo.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;

namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    /// <summary>
    /// 生产提前期规则查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("生产提前期规则查询")]
    public partial class LoadingAssignRuleCriteria : Criteria
    {
        /// <summary>
        /// 查询生产提前期规则
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // Passes the whole criteria object on, so a new search field also has to be read by
            // the list query before it has any effect.
            return AppRuntime.Service.Resolve<LoadingAssignRuleService>().GetLoadingAssignRuleList(this);
        }
    }
    #region Code Meta

    public partial class LoadingAssignRuleCriteria
    {
        #region Facotry工厂

        /// <summary>
        /// 工厂ID
        /// </summary>
        public static readonly IRefIdProperty FacotryIdProperty =
            P<LoadingAssignRuleCriteria>.RegisterRefId<double>(e => e.FacotryId);

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FacotryProperty =
            P<LoadingAssignRuleCriteria>.RegisterRef<Enterprise>(e => e.Facotry, FacotryIdProperty);

        /// <summary>
        /// 获取或设置 工厂ID
        /// </summary>
        public Double? FacotryId
        {
            // Spelled FacotryId here, while the entity's property is FactoryId. The DAO compares
            // the two only when this one has a value.
            get { return (double?)GetRefNullableId(FacotryIdProperty); }
            set { SetRefNullableId(FacotryIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 工厂
        /// </summary>
        public Enterprise Facotry
        {
            // Paired with FacotryIdProperty at registration, so the entity and id accessors refer
            // to one reference.
            get { return GetRefEntity(FacotryProperty); }
            set { SetRefEntity(FacotryProperty, value); }
        }

        #endregion Facotry

        #region ProductModel产品机型

        /// <summary>
        /// 产品机型ID
        /// </summary>
        public static readonly IRefIdProperty ProductModelIdProperty =
            P<LoadingAssignRuleCriteria>.RegisterRefId<double>(e => e.ProductModelId);

        /// <summary>
        /// 产品机型
        /// </summary>
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty =
            P<LoadingAssignRuleCriteria>.RegisterRef<ProductModel>(e => e.ProductModel, ProductModelIdProperty);

        /// <summary>
        /// 获取或设置 产品机型ID
        /// </summary>
        public Double? ProductModelId
        {
            // Null leaves product model out of the search, because the DAO checks HasValue before
            // building a condition from it.
            get { return (double?)GetRefNullableId(ProductModelIdProperty); }
            set { SetRefNullableId(ProductModelIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 产品机型
        /// </summary>
        public ProductModel ProductModel
        {
            get { return GetRefEntity(ProductModelProperty); }
            set { SetRefEntity(ProductModelProperty, value); }
        }

        #endregion ProductModel

        #region ProcessTech制程

        /// <summary>
        /// 制程ID
        /// </summary>
        public static readonly IRefIdProperty ProcessTechIdProperty =
            P<LoadingAssignRuleCriteria>.RegisterRefId<double>(e => e.ProcessTechId);

        /// <summary>
        /// 制程
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty =
            P<LoadingAssignRuleCriteria>.RegisterRef<ProcessTech>(e => e.ProcessTech, ProcessTechIdProperty);

        /// <summary>
        /// 获取或设置 制程ID
        /// </summary>
        public Double? ProcessTechId
        {
            // Nullable here, although the entity's ProcessTechId is not, so a search can omit
            // process tech. The DAO checks HasValue before using it.
            get { return (double?)GetRefNullableId(ProcessTechIdProperty); }
            set { SetRefNullableId(ProcessTechIdProperty, value); }
        }


        /// <summary>
        /// 获取或设置 制程
        /// </summary>
        public ProcessTech ProcessTech
        {
            get { return GetRefEntity(ProcessTechProperty); }
            set { SetRefEntity(ProcessTechProperty, value); }
        }

        #endregion ProcessTech

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<LoadingAssignRuleCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 获取或设置 物料编码
        /// </summary>
        public string ItemCode
        {
            // Matched as a substring of Item.Code through a join on the rule's ItemId. A value
            // that fails IsNotEmpty is skipped.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<LoadingAssignRuleCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// 获取或设置 物料名称
        /// </summary>
        public string ItemName
        {
            // A plain stored field, not the entity's ItemName view property. The DAO matches it as
            // a substring of Item.Name through the same kind of join, and skips it when it is
            // empty.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
    }
    #endregion
}
