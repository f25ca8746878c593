/*
 * A child entity recording one alternative item for a work-order BOM line. Each row holds an owned
 * reference to an Item and a parent reference to a WorkOrderBom, each exposed as a numeric id and
 * as an entity property, plus the item's name as a view property. WorkOrderBomController fetches
 * these rows by a list of parent ids, and the matching config indexes that parent id column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单BOM替代料
    /// </summary>
    [Serializable()]
    [ChildEntity]
    [DisplayMember("Id")]
    [Label("工单BOM替代料")]
    public class WorkOrderBomAlternative : DataEntity
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("工单BOM替代料")]
        public static readonly IRefIdProperty ItemIdProperty = P<WorkOrderBomAlternative>.RegisterRefId(e => e.ItemId, ReferenceType.Own);
        /// <summary>
        /// Stored id of the alternative item; the getter casts the framework's reference id to
        /// double, so ids are carried as doubles throughout.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        [Label("工单BOM替代料")]
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<WorkOrderBomAlternative>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<WorkOrderBomAlternative>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// View property whose value comes from Item.Name; the controller's queries ask for it with
        /// LoadWithViewProperty.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 工单BOM 
        /// </summary>
        [Label("工单BOM ")]
        public static readonly IRefIdProperty WorkOrderBomIdProperty = P<WorkOrderBomAlternative>.RegisterRefId(e => e.WorkOrderBomId, ReferenceType.Parent);
        /// <summary>
        /// Parent link to the owning BOM line; it is the column indexed in the config and the key
        /// GetWorkOrderBomAlternatives filters on.
        /// </summary>
        public double WorkOrderBomId
        {
            get { return (double)GetRefId(WorkOrderBomIdProperty); }
            set { SetRefId(WorkOrderBomIdProperty, value); }
        }
        /// <summary>
        /// 工单BOM
        /// </summary>
        [Label("工单BOM")]
        public static readonly RefEntityProperty<WorkOrderBom> WorkOrderBomProperty = P<WorkOrderBomAlternative>.RegisterRef(e => e.WorkOrderBom, WorkOrderBomIdProperty);
        public WorkOrderBom WorkOrderBom
        {
            get { return GetRefEntity<WorkOrderBom>(WorkOrderBomProperty); }
            set { SetRefEntity(WorkOrderBomProperty, value); }
        }
    }
}
