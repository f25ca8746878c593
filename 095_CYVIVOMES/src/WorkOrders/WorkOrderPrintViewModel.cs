/*
 * Holds the inputs for a work order print request: how many copies to print and an optional bill
 * template. It is a ViewModel with no EntityConfig here, so it has no table mapping. The template
 * is kept as a nullable id with a reference property built on it.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单打印视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单打印")]
    public class WorkOrderPrintViewModel : ViewModel
    {
        #region 域属性

        [Label("打印份数")]
        public static readonly Property<int> PrintCountProperty = P<WorkOrderPrintViewModel>.Register(e => e.PrintCount);
        /// <summary>
        /// 获取设置 打印份数。
        /// </summary>
        public int PrintCount
        {
            // The copy count is a plain int with no range check here, so it reads 0 until it is
            // set.
            get { return GetProperty(PrintCountProperty); }
            set { SetProperty(PrintCountProperty, value); }
        }

        [Label("单据模板")]
        public static readonly IRefIdProperty BillTemplateIdProperty = P<WorkOrderPrintViewModel>.RegisterRefId(e => e.BillTemplateId);
        /// <summary>
        /// 获取设置 单据模板。
        /// </summary>
        public double? BillTemplateId
        {
            // Unlike the other ids in this namespace, this one is nullable and goes through
            // GetRefNullableId, so null means that no template is chosen.
            get { return (double?)GetRefNullableId(BillTemplateIdProperty); }
            set { SetRefNullableId(BillTemplateIdProperty, value); }
        }

        /// <summary>
        /// The PrintTemplate reference shares its key with BillTemplateIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> BillTemplateProperty = P<WorkOrderPrintViewModel>.RegisterRef(e => e.BillTemplate, BillTemplateIdProperty);
        /// <summary>
        /// 获取设置 单据模板。
        /// </summary>
        public PrintTemplate BillTemplate
        {
            get { return GetRefEntity(BillTemplateProperty); }
            set { SetRefEntity(BillTemplateProperty, value); }
        }
        #endregion
    }
}
