/*
 * A view model for reprinting item labels, holding the work order number, item code and item name
 * a user fills in, plus the print template to use. Each value lives in a managed property
 * registered with the framework rather than in a backing field, so every read and write goes
 * through GetProperty and SetProperty on the ViewModel base.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Prints;

namespace CYVIVO.Packages.ItemLabels
{
    [Serializable, RootEntity, Label("物料标签补打")]
    public class ItemLabelReprintViewModel : ViewModel
    {
        #region WorkOrderNo 工单号

        [Label("工单号")]
        public static readonly Property<String> WorkOrderNoProperty = P<ItemLabelReprintViewModel>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// 工单号
        /// </summary> 
        public String WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        #endregion

        #region ItemCode 物料编码

        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<ItemLabelReprintViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary> 
        public String ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        #endregion

        #region ItemName 物料名称

        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<ItemLabelReprintViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary> 
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        #endregion

        #region LabelTemplateId 条码模板

        [Label("打印模板")]
        public static readonly IRefIdProperty LabelTemplateIdProperty = P<ItemLabelReprintViewModel>.RegisterRefId(e => e.LabelTemplateId, ReferenceType.Extend);
        /// <summary>
        /// The nullable id is the stored half of the template reference; null means no template has
        /// been chosen yet.
        /// </summary>
        public Double? LabelTemplateId
        {
            get { return GetRefNullableId(LabelTemplateIdProperty); }
            set { SetRefNullableId(LabelTemplateIdProperty, value); }
        }
        /// <summary>
        /// Registered on LabelTemplateIdProperty, which ties the PrintTemplate entity to the id
        /// above so that both describe one and the same reference.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> LabelTemplateProperty = P<ItemLabelReprintViewModel>.RegisterRef(e => e.LabelTemplate, LabelTemplateIdProperty);
        /// <summary>
        /// 条码模板
        /// </summary> 
        public PrintTemplate LabelTemplate
        {
            get { return GetRefEntity(LabelTemplateProperty); }
            set { SetRefEntity(LabelTemplateProperty, value); }
        }

        #endregion
    }
}
