using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.Boxs
{
    /// <summary>
    /// 周转箱（料箱、工装车等）：按编码（LPN）扫描，状态为闲置或使用中
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("周转箱")]
    [DisplayMember(nameof(Code))]
    public class TurnoverBox : DataEntity
    {
        #region 属性

        /// <summary>
        /// Code is what GetTurnoverBox matches exactly, and TurnoverBoxConfig indexes its column.
        /// If two boxes share a Code, that lookup returns only the first match.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<TurnoverBox>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Type is a free string, compared exactly by GetTurnoverBox when a boxType is passed. No
        /// enum restricts its values.
        /// </summary>
        [Label("箱子类型")]
        public static readonly Property<string> TypeProperty = P<TurnoverBox>.Register(e => e.Type);
        /// <summary>
        /// 箱子类型
        /// </summary>
        public string Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// Nullable, so a box can have no state at all, which is distinct from Idle (0).
        /// BoxController writes this value in bulk through SaveTurnoverBoxsState and sets Idle in
        /// UnbindTurnoverBoxBinding.
        /// </summary>
        [Label("状态")]
        public static readonly Property<BoxState?> StateProperty = P<TurnoverBox>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public BoxState? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// The getter returns GetRefNullableId without a cast because the property is already
        /// double?. The navigation property below shares this id.
        /// </summary>
        [Label("周转箱型号")]
        public static readonly IRefIdProperty TurnoverBoxModelIdProperty = P<TurnoverBox>.RegisterRefId(e => e.TurnoverBoxModelId, ReferenceType.Normal);
        public double? TurnoverBoxModelId
        {
            get { return GetRefNullableId(TurnoverBoxModelIdProperty); }
            set { SetRefNullableId(TurnoverBoxModelIdProperty, value); }
        }

        public static readonly RefEntityProperty<TurnoverBoxModel> TurnoverBoxModelProperty = P<TurnoverBox>.RegisterRef(e => e.TurnoverBoxModel, TurnoverBoxModelIdProperty);
        /// <summary>
        /// 周转箱型号
        /// </summary>
        public TurnoverBoxModel TurnoverBoxModel
        {
            get { return GetRefEntity(TurnoverBoxModelProperty); }
            set { SetRefEntity(TurnoverBoxModelProperty, value); }
        }

        /// <summary>
        /// View following TurnoverBoxModel.Code. It has no setter, so change the model reference to
        /// change it.
        /// </summary>
        [Label("周转箱型号编码")]
        public static readonly Property<string> TurnoverBoxModelCodeProperty = P<TurnoverBox>.RegisterView<string>(e => e.TurnoverBoxModelCode, p => p.TurnoverBoxModel.Code);
        /// <summary>
        /// 周转箱型号编码
        /// </summary>
        public string TurnoverBoxModelCode
        {
            get { return GetProperty(TurnoverBoxModelCodeProperty); }
        }

        #endregion
    }

    /// <summary>
    /// 周转箱型号
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("周转箱型号")]
    [DisplayMember(nameof(Code))]
    public class TurnoverBoxModel : DataEntity
    {
        #region 属性

        /// <summary>
        /// TurnoverBoxModel.Code is not indexed in TurnoverBoxModelConfig, unlike TurnoverBox.Code.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<TurnoverBoxModel>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<TurnoverBoxModel>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// 周转箱（垛）状态
    /// </summary>
    public enum BoxState
    {
        /// <summary>
        /// 闲置
        /// </summary>
        [Label("闲置")]
        Idle = 0,
        /// <summary>未使用（同闲置）</summary>
        Unused = 0,
        /// <summary>未使用（同闲置）</summary>
        UnUsed = 0,
        /// <summary>
        /// 使用中
        /// </summary>
        [Label("使用中")]
        Using = 1,
        /// <summary>使用中（同 Using）</summary>
        InUse = 1,
        /// <summary>已使用（同 Using）</summary>
        Used = 1,
        /// <summary>
        /// 新建
        /// </summary>
        [Label("新建")]
        New = 2,
        /// <summary>新建（同 New）</summary>
        Newly = 2,
        /// <summary>
        /// 满箱
        /// </summary>
        [Label("满箱")]
        Full = 3,
        /// <summary>
        /// 空箱
        /// </summary>
        [Label("空箱")]
        Empty = 4,
        /// <summary>
        /// 在库
        /// </summary>
        [Label("在库")]
        Instock = 5,
        /// <summary>
        /// 已到达
        /// </summary>
        [Label("已到达")]
        Arrived = 6,
        /// <summary>
        /// 已占用
        /// </summary>
        [Label("已占用")]
        Occupied = 7,
        /// <summary>
        /// 不可移动
        /// </summary>
        [Label("不可移动")]
        NotMove = 8,
        /// <summary>闲置（同 Idle）</summary>
        I = Idle,
        /// <summary>使用中（同 Using）</summary>
        S = Using,
    }

    internal class TurnoverBoxConfig : EntityConfig<TurnoverBox>
    {
        protected override void ConfigMeta()
        {
            // Maps TurnoverBox to TURNOVER_BOX. The Code index serves the lookup in BoxController.
            Meta.MapTable("TURNOVER_BOX").MapAllProperties();
            Meta.Property(TurnoverBox.CodeProperty).ColumnMeta.HasIndex();
            // Phantoms are enabled here, as in TurnoverBoxModelConfig and ItemLabelConfig, but
            // BarcodeConfig does not enable them.
            Meta.EnablePhantoms();
        }
    }

    internal class TurnoverBoxModelConfig : EntityConfig<TurnoverBoxModel>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TURNOVER_BOX_MODEL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
