/*
 * Defines one line of a mark record's assembly list: the material code and name, the per-unit
 * quota, the loaded quantity, the process step it belongs to and the owning MarkRecord. Each value
 * sits in a static registered property and is read or written through GetProperty/SetProperty or
 * the reference accessors, so the public properties hold no fields of their own. The class is a
 * child entity, and its Parent link back to MarkRecord pairs with that record's MarkDetailList.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.Marks
{
    /// <summary>
    /// 刻标装配清单
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("刻标装配清单")]
    public class MarkDetail : DataEntity
    {
        #region 属性定义
        /// <summary>
        /// 物料编码
        /// </summary>
        [Required]
        [MaxLength(40)]
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<MarkDetail>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            // ItemCodeProperty carries Required and a 40-character MaxLength; this accessor does
            // no checking itself.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Required]
        [MaxLength(240)]
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<MarkDetail>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            // ItemName allows 240 characters on the entity, while MarkDetailConfig gives its
            // column length 480.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 单机定额
        /// </summary>
        [Label("单机定额")]
        public static readonly Property<Decimal> SingleQtyProperty = P<MarkDetail>.Register(e => e.SingleQty);
        /// <summary>
        /// 单机定额
        /// </summary>
        public Decimal SingleQty
        {
            // SingleQty is a non-nullable Decimal, so there is no separate "no value" state apart
            // from the number.
            get { return GetProperty(SingleQtyProperty); }
            set { SetProperty(SingleQtyProperty, value); }
        }

        /// <summary>
        /// 上料数量
        /// </summary>
        [Label("上料数量")]
        public static readonly Property<Decimal> LoadItemQtyProperty = P<MarkDetail>.Register(e => e.LoadItemQty);
        /// <summary>
        /// 上料数量
        /// </summary>
        public Decimal LoadItemQty
        {
            // LoadItemQty is kept apart from SingleQty; nothing in this class relates the two.
            get { return GetProperty(LoadItemQtyProperty); }
            set { SetProperty(LoadItemQtyProperty, value); }
        }
        #endregion

        #region 引用类属性

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessBomIdProperty =
        P<MarkDetail>.RegisterRefId(e => e.ProcessBomId, ReferenceType.Normal);

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<WorkOrderProcessBom> ProcessBomProperty =
            P<MarkDetail>.RegisterRef(e => e.ProcessBom, ProcessBomIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public double ProcessBomId
        {
            // The id is cast to a non-nullable double, so this getter expects the process step
            // reference to be set; ProcessBomIdProperty uses ReferenceType.Normal, not Parent.
            get { return (double)GetRefId(ProcessBomIdProperty); }
            set { SetRefId(ProcessBomIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public WorkOrderProcessBom ProcessBom
        {
            // ProcessBomProperty is registered on ProcessBomIdProperty, so this entity and
            // ProcessBomId describe the same link.
            get { return GetRefEntity(ProcessBomProperty); }
            set { SetRefEntity(ProcessBomProperty, value); }
        }

        /// <summary>
        /// 刻标记录
        /// </summary>
        public static readonly IRefIdProperty MarkRecordIdProperty =
        P<MarkDetail>.RegisterRefId(e => e.MarkRecordId, ReferenceType.Parent);

        /// <summary>
        /// 刻标记录
        /// </summary>
        public static readonly RefEntityProperty<MarkRecord> MarkRecordProperty =
            P<MarkDetail>.RegisterRef(e => e.MarkRecord, MarkRecordIdProperty);
        /// <summary>
        /// 刻标记录
        /// </summary>
        public double MarkRecordId
        {
            // MarkRecordIdProperty is registered with ReferenceType.Parent, tying this child line
            // to its owning MarkRecord; the id is read as a non-nullable double.
            get { return (double)GetRefId(MarkRecordIdProperty); }
            set { SetRefId(MarkRecordIdProperty, value); }
        }
        /// <summary>
        /// 刻标记录
        /// </summary>
        public MarkRecord MarkRecord
        {
            // Resolves the owning record through MarkRecordProperty, which shares
            // MarkRecordIdProperty with MarkRecordId.
            get { return GetRefEntity(MarkRecordProperty); }
            set { SetRefEntity(MarkRecordProperty, value); }
        }
        #endregion
    }
}
