/*
 * An alternative material for one work order process BOM line. The row is a child of
 * WorkOrderProcessBom through a Parent reference and names a required Item. The item's code and
 * name are exposed as read-only view values. DisplayMember("Id") makes the row display by its id,
 * and the config maps it to WO_PROC_BOM_ALT and indexes the parent id column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工序BOM替代料
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("Id")]
    [Label("工单工序BOM替代料")]
    public class WorkOrderProcessBomAlternative : DataEntity
    {
        /// <summary>
        /// Parent link. Rows of this type make up the AlternativeList of the WorkOrderProcessBom
        /// they point to.
        /// </summary>
        [Label("工单工序BOM")]
        public static readonly IRefIdProperty ProcessBomIdProperty = P<WorkOrderProcessBomAlternative>.RegisterRefId(e => e.ProcessBomId, ReferenceType.Parent);
        public double ProcessBomId
        {
            get { return (double)GetRefId(ProcessBomIdProperty); }
            set { SetRefId(ProcessBomIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrderProcessBom> ProcessBomProperty = P<WorkOrderProcessBomAlternative>.RegisterRef(e => e.ProcessBom, ProcessBomIdProperty);
        public WorkOrderProcessBom ProcessBom
        {
            get { return GetRefEntity(ProcessBomProperty); }
            set { SetRefEntity(ProcessBomProperty, value); }
        }

        /// <summary>
        /// The item is required, and the getter casts it to a non-nullable double.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<WorkOrderProcessBomAlternative>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<WorkOrderProcessBomAlternative>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// ItemCode and ItemName are read-only view values taken from Item.Code and Item.Name. They
        /// are not stored on this row.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<WorkOrderProcessBomAlternative>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<WorkOrderProcessBomAlternative>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
    }

    /// <summary>
    /// 工单工序BOM替代料表映射
    /// </summary>
    internal class WorkOrderProcessBomAlternativeConfig : EntityConfig<WorkOrderProcessBomAlternative>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WO_PROC_BOM_ALT").MapAllProperties();
            Meta.EnablePhantoms();
            // An index on the parent id column, the column used when gathering the alternatives of
            // a single BOM line.
            Meta.Property(WorkOrderProcessBomAlternative.ProcessBomIdProperty).ColumnMeta.HasIndex();
        }
    }
}
