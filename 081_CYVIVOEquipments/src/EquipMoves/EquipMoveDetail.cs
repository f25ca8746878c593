/*
 * Describes one row of a move: the child equipment being moved, its original parent kept as plain
 * code and name text, the new parent it is to hang under, and a Parent reference back to the
 * owning EquipMove. Child and new parent are stored as ref ids paired with navigation properties.
 * ChildEquipName, NewParentEquipName, NewParentEquipCode, State and EquipState are read-only view
 * properties whose values are reached through those references, and through EquipMove in the case
 * of State. EquipMoveDetailListConfig maps the row to the EMS_Move_Detail table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments.EquipAccounts;

namespace CYVIVO.Equipments.EquipMoves
{
    /// <summary>
    /// 设备移动明细
    /// </summary>
    [Serializable, ChildEntity]
    [Label("设备清单")]
    public class EquipMoveDetail : DataEntity
    {
        /// <summary>
        /// 子设备
        /// </summary>
        [Required]
        [Label("子设备编码")]
        public static readonly IRefIdProperty ChildEquipIdProperty = P<EquipMoveDetail>.RegisterRefId(e => e.ChildEquipId, ReferenceType.Normal);
        /// <summary>
        /// Required key of the equipment being moved; ChildEquip below is registered against the
        /// same ref-id property.
        /// </summary>
        public double ChildEquipId
        {
            get { return (double)this.GetRefId(ChildEquipIdProperty); }
            set { this.SetRefId(ChildEquipIdProperty, value); }
        }
        /// <summary>
        /// Navigates to EquipAccount, whereas the new parent below uses EquipAccountSelect, the
        /// type returned by the controller's parent pool.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> ChildEquipProperty = P<EquipMoveDetail>.RegisterRef(e => e.ChildEquip, ChildEquipIdProperty);
        public EquipAccount ChildEquip
        {
            get { return this.GetRefEntity(ChildEquipProperty); }
            set { this.SetRefEntity(ChildEquipProperty, value); }
        }
        /// <summary>
        /// 原父设备
        /// </summary>
        [Label("父设备编码")]
        public static readonly Property<string> ParentEquipCodeProperty = P<EquipMoveDetail>.Register(e => e.ParentEquipCode);
        /// <summary>
        /// The original parent is stored as copied text rather than as a reference, so it does not
        /// follow later changes to the equipment tree.
        /// </summary>
        public string ParentEquipCode
        {
            get { return this.GetProperty(ParentEquipCodeProperty); }
            set { this.SetProperty(ParentEquipCodeProperty, value); }
        }
        /// <summary>
        /// 原父设备
        /// </summary>
        [Label("父设备名称")]
        public static readonly Property<string> ParentEquipNameProperty = P<EquipMoveDetail>.Register(e => e.ParentEquipName);
        public string ParentEquipName
        {
            get { return this.GetProperty(ParentEquipNameProperty); }
            set { this.SetProperty(ParentEquipNameProperty, value); }
        }
        /// <summary>
        /// 新父设备
        /// </summary>
        [Required]
        [Label("新父设备编码")]
        public static readonly IRefIdProperty NewParentEquipIdProperty = P<EquipMoveDetail>.RegisterRefId(e => e.NewParentEquipId, ReferenceType.Normal);
        /// <summary>
        /// Required key of the parent the child is moved under; NewParentEquip resolves it.
        /// </summary>
        public double NewParentEquipId
        {
            get { return (double)this.GetRefId(NewParentEquipIdProperty); }
            set { this.SetRefId(NewParentEquipIdProperty, value); }
        }
        public static readonly RefEntityProperty<EquipAccountSelect> NewParentEquipProperty = P<EquipMoveDetail>.RegisterRef(e => e.NewParentEquip, NewParentEquipIdProperty);
        public EquipAccountSelect NewParentEquip
        {
            get { return this.GetRefEntity(NewParentEquipProperty); }
            set { this.SetRefEntity(NewParentEquipProperty, value); }
        }

        /// <summary>
        /// 子设备名称
        /// </summary>
        [Label("子设备名称")]
        public static readonly Property<string> ChildEquipNameProperty = P<EquipMoveDetail>.RegisterView(e => e.ChildEquipName, p => p.ChildEquip.Name);
        /// <summary>
        /// Read-only view property with no setter; its value is reached through the ChildEquip
        /// reference, so it reflects the referenced equipment's Name.
        /// </summary>
        public string ChildEquipName => this.GetProperty(ChildEquipNameProperty);
        /// <summary>
        /// 新父设备名称
        /// </summary>
        [Label("新父设备名称")]
        public static readonly Property<string> NewParentEquipNameProperty = P<EquipMoveDetail>.RegisterView(e => e.NewParentEquipName, p => p.NewParentEquip.Name);
        /// <summary>
        /// Reached through NewParentEquip, so it reflects the name of the currently referenced new
        /// parent.
        /// </summary>
        public string NewParentEquipName => this.GetProperty(NewParentEquipNameProperty);
        /// <summary>
        /// 新父设备编码
        /// </summary>
        [Label("新父设备编码")]
        public static readonly Property<string> NewParentEquipCodeProperty = P<EquipMoveDetail>.RegisterView(e => e.NewParentEquipCode, p => p.NewParentEquip.Code);
        /// <summary>
        /// Reached through NewParentEquip in the same way as the name above, giving the new
        /// parent's Code.
        /// </summary>
        public string NewParentEquipCode => this.GetProperty(NewParentEquipCodeProperty);
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<string> StateProperty = P<EquipMoveDetail>.RegisterView(e => e.State, p => p.EquipMove.State);
        /// <summary>
        /// Taken from the owning EquipMove through the Parent reference, so every row of one move
        /// shows that move's state.
        /// </summary>
        public string State => this.GetProperty(StateProperty);
        /// <summary>
        /// 设备状态
        /// </summary>
        [Label("设备状态")]
        public static readonly Property<string> EquipStateProperty = P<EquipMoveDetail>.RegisterView(e => e.EquipState, p => p.ChildEquip.State);
        /// <summary>
        /// Taken from the child equipment's own State, not from the move document.
        /// </summary>
        public string EquipState => this.GetProperty(EquipStateProperty);

        /// <summary>
        /// 设备移动
        /// </summary>
        [Label("设备移动")]
        public static readonly IRefIdProperty EquipMoveIdProperty = P<EquipMoveDetail>.RegisterRefId(e => e.EquipMoveId, ReferenceType.Parent);
        /// <summary>
        /// ReferenceType.Parent makes the owning EquipMove the aggregate root, which is how these
        /// rows make up EquipMove.EquipMoveDetailList.
        /// </summary>
        public double EquipMoveId
        {
            get { return (double)this.GetRefId(EquipMoveIdProperty); }
            set { this.SetRefId(EquipMoveIdProperty, value); }
        }
        /// <summary>
        /// 设备移动单
        /// </summary>
        public static readonly RefEntityProperty<EquipMove> EquipMoveProperty = P<EquipMoveDetail>.RegisterRef(e => e.EquipMove, EquipMoveIdProperty);
        /// <summary>
        /// Navigation to the owning move, resolved through EquipMoveId.
        /// </summary>
        public EquipMove EquipMove
        {
            get { return this.GetRefEntity(EquipMoveProperty); }
            set { this.SetRefEntity(EquipMoveProperty, value); }
        }
    }
}
namespace CYVIVO.Equipments.EquipMoves
{
    internal class EquipMoveDetailListConfig : EntityConfig<EquipMoveDetail>
    {
        protected override void ConfigMeta()
        {
            #region 表配置
            // Unlike EquipMove, no per-property column settings follow, so every mapped property
            // keeps the column produced by MapAllProperties.
            this.Meta
              .MapTable("EMS_Move_Detail")
              .MapAllProperties();

            #endregion
            this.Meta.EnablePhantoms();
        }
    }
}
