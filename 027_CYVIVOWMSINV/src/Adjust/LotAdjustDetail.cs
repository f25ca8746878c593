/*
 * Records one attribute change in a lot-attribute adjustment bill: the old and new values as
 * strings, a reference to the ItemBatchProgramDetail that defines the attribute, and a parent
 * reference to the LotAdjust bill. The attribute's code, name, input type and data type, and the
 * parent bill's state, are read-only view properties resolved through those two references.
 * LotAdjustDetailConfig maps the entity to the INV_LOT_ADJUST_DTL table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.ObjectModel.Validation;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 批次属性调整明细实体集合
    /// </summary>
    [Serializable, ChildEntity, Label("批次属性调整明细")]
    public class LotAdjustDetail : BaseBillDetail
    {
        #region 属性调整前初始值
        /// <summary>
        /// 属性调整前初始值
        /// </summary>
        [Label("原属性值")]
        public static readonly Domain.Property<string> OldValueProperty = P<LotAdjustDetail>.Register(e => e.OldValue);
        /// <summary>
        /// OldValue and NewValue are plain strings whatever the attribute's DataType, so typed
        /// values are held here in text form.
        /// </summary>
        public string OldValue
        {
            get { return GetProperty(OldValueProperty); }
            set { SetProperty(OldValueProperty, value); }
        }
        #endregion

        #region 属性调整后结果
        /// <summary>
        /// 属性调整后结果
        /// </summary>
        [Label("新属性值")]
        public static readonly Domain.Property<string> NewValueProperty = P<LotAdjustDetail>.Register(e => e.NewValue);
        public string NewValue
        {
            get { return GetProperty(NewValueProperty); }
            set { SetProperty(NewValueProperty, value); }
        }
        #endregion
        #region 属性设置编码
        public static readonly IRefIdProperty ItemBatchProgramDetailIdProperty
            = P<LotAdjustDetail>.RegisterRefId<double>(e => e.ItemBatchProgramDetailId);
        /// <summary>
        /// Unlike the nullable Ids on the criteria class, this Id is a non-nullable double.
        /// </summary>
        public double ItemBatchProgramDetailId
        {
            get { return GetRefId(ItemBatchProgramDetailIdProperty); }
            set { SetRefId(ItemBatchProgramDetailIdProperty, value); }
        }

        /// <summary> 属性设置 </summary>
        public static readonly RefEntityProperty<ItemBatchProgramDetail> ItemBatchProgramDetailProperty
            = P<LotAdjustDetail>.RegisterRef(e => e.ItemBatchProgramDetail, ItemBatchProgramDetailIdProperty);
        /// <summary> 属性设置 </summary>
        public ItemBatchProgramDetail ItemBatchProgramDetail
        {
            // The reference is registered against ItemBatchProgramDetailIdProperty, so the entity
            // and its Id describe the same attribute definition.
            get { return GetRefEntity(ItemBatchProgramDetailProperty); }
            set { SetRefEntity(ItemBatchProgramDetailProperty, value); }
        }
        #endregion

        #region 属性编码
        [Label("编码")]
        public static readonly Domain.Property<string> ItemBatchProgramDetailCodeProperty =
        P<LotAdjustDetail>.RegisterView(e => e.ItemBatchProgramDetailCode, p => p.ItemBatchProgramDetail.Code);
        public string ItemBatchProgramDetailCode
        {
            get { return GetProperty(ItemBatchProgramDetailCodeProperty); }
        }
        #endregion
        #region 属性描述
        [Label("属性名")]
        public static readonly Domain.Property<string> ItemBatchProgramDetailNameProperty =
        P<LotAdjustDetail>.RegisterView(e => e.ItemBatchProgramDetailName, p => p.ItemBatchProgramDetail.Name);
        public string ItemBatchProgramDetailName
        {
            get { return GetProperty(ItemBatchProgramDetailNameProperty); }
        }
        #endregion
        #region 控件子项
        [Label("输入控制")]
        public static readonly Domain.Property<InputType> ProgramInputTypeProperty =
        P<LotAdjustDetail>.RegisterView(e => e.ProgramInputType, p => p.ItemBatchProgramDetail.InputType);
        /// <summary>
        /// ProgramInputType exposes the referenced definition's InputType, and the printable class
        /// writes that same InputType for each detail.
        /// </summary>
        public InputType ProgramInputType
        {
            get { return GetProperty(ProgramInputTypeProperty); }
        }
        #endregion

        #region 类型
        [Label("类型")]
        public static readonly Domain.Property<DataType> ProgramTypeProperty =
        P<LotAdjustDetail>.RegisterView(e => e.ProgramType, p => p.ItemBatchProgramDetail.Type);
        public DataType ProgramType
        {
            get { return GetProperty(ProgramTypeProperty); }
        }
        #endregion

        #region 批属性调整
        /// <summary>
        /// ReferenceType.Parent marks LotAdjust as the owning bill of this child entity, rather
        /// than an ordinary reference.
        /// </summary>
        public static readonly IRefIdProperty LotAdjustIdProperty
            = P<LotAdjustDetail>.RegisterRefId<double>(e => e.LotAdjustId, ReferenceType.Parent);
        public double LotAdjustId
        {
            get { return GetRefId(LotAdjustIdProperty); }
            set { SetRefId(LotAdjustIdProperty, value); }
        }

        /// <summary> 批属性调整 </summary>
        public static readonly RefEntityProperty<LotAdjust> LotAdjustProperty
            = P<LotAdjustDetail>.RegisterRef(e => e.LotAdjust, LotAdjustIdProperty);
        /// <summary> 批属性调整 </summary>
        public LotAdjust LotAdjust
        {
            // Navigates to the parent bill, and the LotAdjustState view below is resolved through
            // this reference.
            get { return GetRefEntity(LotAdjustProperty); }
            set { SetRefEntity(LotAdjustProperty, value); }
        }
        #endregion

        #region 单据状态

        /// <summary> 单据状态 </summary>
        [Label("单据状态")]
        public static readonly Domain.Property<LotAdjustState> LotAdjustStateProperty
            = P<LotAdjustDetail>.RegisterView(e => e.LotAdjustState, p => p.LotAdjust.State);
        /// <summary> 单据状态</summary>
        public LotAdjustState LotAdjustState
        {
            get { return GetProperty(LotAdjustStateProperty); }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public LotAdjustDetail()
        {

        }
     }

    /// <summary>
    /// Metadata configuration for LotAdjustDetail, overriding ConfigMeta to set its table mapping.
    /// </summary>
    internal class LotAdjustDetailConfig : MetaModel.EntityConfig<LotAdjustDetail>
    {
        /// <summary>
        /// 配置属性
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties to the detail table instead of
            // listing columns one by one.
            Meta.MapTable("INV_LOT_ADJUST_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
        
    }
}
