/*
 * Defines the serial-number record of an inventory attribute adjustment and its table mapping.
 * Each OnhandAdjustSn holds a serial No, its own line number and parent barcode, a quantity and
 * item extension attributes, references to the item, to the adjustment bill as its parent and to
 * one adjustment detail line, and pairs of original and new values for storer, inventory state,
 * project and task. Read-only view properties expose codes and names reached through those
 * references. OnhandAdjustSnConfig maps every property to the INV_ONHAND_ADJUST_SN table and
 * widens the two extension-attribute columns.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 库存属性变更项目序列号
    /// </summary>
    [RootEntity, DisplayMember("No"), Serializable, Label("序列号")]
    public class OnhandAdjustSn : DataEntity
    {
        /// <summary>
        /// 属性字段
        /// </summary>
        [Label("行号"), Domain.Required, MaxLength(80)]
        public static readonly Property<string> LineNoProperty = P<OnhandAdjustSn>.Register(e => e.LineNo);
        /// <summary>
        /// Parent barcode of the serial; optional, unlike LineNo and No, which carry
        /// Domain.Required.
        /// </summary>
        [Label("上级条码"), MaxLength(80)]
        public static readonly Property<string> PackageNoProperty = P<OnhandAdjustSn>.Register(e => e.PackageNo);
        /// <summary>
        /// The serial number itself, required and at most 80 characters; the class's DisplayMember
        /// names it as the value shown for the entity.
        /// </summary>
        [Label("序列号"), MaxLength(80), Domain.Required]
        public static readonly Property<string> NoProperty = P<OnhandAdjustSn>.Register(e => e.No);
        /// <summary>
        /// The item reference is stored as a double id with a general reference type; ItemProperty
        /// on the next line reads the Item entity through this id.
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<OnhandAdjustSn>.RegisterRefId<double>(e => e.ItemId, ReferenceType.General);
        /// <summary>
        /// Bound to ItemIdProperty, so the Item entity and ItemId describe one reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<OnhandAdjustSn>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Extension attribute value, limited to 120 characters here, although the config maps its
        /// column with length 480.
        /// </summary>
        [Label("物料扩展属性"), MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<OnhandAdjustSn>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Display text for the extension attributes, up to 500 characters, with the config giving
        /// its column length 2000.
        /// </summary>
        [Label("物料扩展属性"), MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<OnhandAdjustSn>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// Serial quantity as a decimal; no range rule is declared on it in this class.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<OnhandAdjustSn>.Register(e => e.Qty);
        /// <summary>
        /// Parent reference: the adjustment bill owns this serial record, unlike the general
        /// references to the item and the detail line.
        /// </summary>
        [Label("库存属性调整单")]
        public static readonly IRefIdProperty OnhandAdjustIdProperty = P<OnhandAdjustSn>.RegisterRefId<double>(e => e.OnhandAdjustId, ReferenceType.Parent);
        public static readonly RefEntityProperty<OnhandAdjust> OnhandAdjustProperty = P<OnhandAdjustSn>.RegisterRef<OnhandAdjust>(e => e.OnhandAdjust, OnhandAdjustIdProperty);
        /// <summary>
        /// Links the serial to one detail line of the bill through a general reference;
        /// DetailLineNo reads that line's number through it.
        /// </summary>
        [Label("库存属性调整明细")]
        public static readonly IRefIdProperty OnhandAdjustDetailIdProperty = P<OnhandAdjustSn>.RegisterRefId<double>(e => e.OnhandAdjustDetailId, ReferenceType.General);
        public static readonly RefEntityProperty<OnhandAdjustDetail> OnhandAdjustDetailProperty = P<OnhandAdjustSn>.RegisterRef<OnhandAdjustDetail>(e => e.OnhandAdjustDetail, OnhandAdjustDetailIdProperty);
        /// <summary>
        /// StorerCode, OnhandState, ProjectNo and TaskNo keep the values before adjustment; each
        /// has a New counterpart further down.
        /// </summary>
        [Label("原货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<OnhandAdjustSn>.Register(e => e.StorerCode);
        /// <summary>
        /// The original state is non-nullable, while NewOnhandState is nullable, so an unset new
        /// state can be told apart from every enum value.
        /// </summary>
        [Label("原库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<OnhandAdjustSn>.Register(e => e.OnhandState);
        /// <summary>
        /// Original project and task numbers, plain strings without a length limit in this class.
        /// </summary>
        [Label("原项目号")]
        public static readonly Property<string> ProjectNoProperty = P<OnhandAdjustSn>.Register(e => e.ProjectNo);
        [Label("原任务号")]
        public static readonly Property<string> TaskNoProperty = P<OnhandAdjustSn>.Register(e => e.TaskNo);
        /// <summary>
        /// Target values after adjustment, each paired with the original field of the same name
        /// without the New prefix.
        /// </summary>
        [Label("新货主编码")]
        public static readonly Property<string> NewStorerCodeProperty = P<OnhandAdjustSn>.Register(e => e.NewStorerCode);
        [Label("新库存状态")]
        public static readonly Property<OnhandState?> NewOnhandStateProperty = P<OnhandAdjustSn>.Register(e => e.NewOnhandState);
        [Label("新项目号")]
        public static readonly Property<string> NewProjectNoProperty = P<OnhandAdjustSn>.Register(e => e.NewProjectNo);
        [Label("新任务号")]
        public static readonly Property<string> NewTaskNoProperty = P<OnhandAdjustSn>.Register(e => e.NewTaskNo);
        /// <summary>
        /// View properties from here on are read through reference paths, so ItemCode follows
        /// Item.Code; they are registered with RegisterView and have getters only.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OnhandAdjustSn>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<OnhandAdjustSn>.RegisterView(e => e.ItemName, p => p.Item.Name);
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<OnhandAdjustSn>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// Two-step path through Item and then Unit to reach the unit name.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<OnhandAdjustSn>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Reads the No of the parent bill reached through the OnhandAdjust reference.
        /// </summary>
        [Label("库存属性调整单号")]
        public static readonly Property<string> OnhandAdjustNoProperty = P<OnhandAdjustSn>.RegisterView(e => e.OnhandAdjustNo, p => p.OnhandAdjust.No);
        /// <summary>
        /// Reads the LineNo of the referenced detail line, which is a different value from this
        /// record's own LineNo field.
        /// </summary>
        [Label("库存属性调整明细行号")]
        public static readonly Property<string> DetailLineNoProperty = P<OnhandAdjustSn>.RegisterView(e => e.DetailLineNo, p => p.OnhandAdjustDetail.LineNo);
        
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // Managed-property accessors: each value is read with GetProperty and written with
            // SetProperty using the static descriptor registered above.
            get
            {
                return this.GetProperty(LineNoProperty);
            }
            set
            {
                this.SetProperty(LineNoProperty, value);
            }
        }
        
        /// <summary>
        /// 上级条码
        /// </summary>
        public string PackageNo
        {
            get
            {
                return this.GetProperty(PackageNoProperty);
            }
            set
            {
                this.SetProperty(PackageNoProperty, value);
            }
        }
        
        /// <summary>
        /// 序列号
        /// </summary>
        public string No
        {
            get
            {
                return this.GetProperty(NoProperty);
            }
            set
            {
                this.SetProperty(NoProperty, value);
            }
        }
        
        /// <summary>
        /// 物料编码
        /// </summary>
        public double ItemId
        {
            get
            {
                // GetRefId's result is cast to double, matching the RegisterRefId<double>
                // registration of ItemIdProperty.
                return (double)this.GetRefId(ItemIdProperty);
            }
            set
            {
                this.SetRefId(ItemIdProperty, value);
            }
        }
        
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get
            {
                // Returns the Item entity reached through ItemIdProperty, as bound in the
                // ItemProperty registration.
                return this.GetRefEntity(ItemProperty);
            }
            set
            {
                this.SetRefEntity(ItemProperty, value);
            }
        }
        
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get
            {
                return this.GetProperty(ItemExtPropProperty);
            }
            set
            {
                this.SetProperty(ItemExtPropProperty, value);
            }
        }
        
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            get
            {
                return this.GetProperty(ItemExtPropNameProperty);
            }
            set
            {
                this.SetProperty(ItemExtPropNameProperty, value);
            }
        }
        
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get
            {
                return this.GetProperty(QtyProperty);
            }
            set
            {
                this.SetProperty(QtyProperty, value);
            }
        }
        
        /// <summary>
        /// 库存属性调整单
        /// </summary>
        public double OnhandAdjustId
        {
            get
            {
                // Same double cast as ItemId, for the parent bill's id.
                return (double)this.GetRefId(OnhandAdjustIdProperty);
            }
            set
            {
                this.SetRefId(OnhandAdjustIdProperty, value);
            }
        }
        
        /// <summary>
        /// 库存属性调整单
        /// </summary>
        public OnhandAdjust OnhandAdjust
        {
            get
            {
                // The parent bill reached through OnhandAdjustIdProperty.
                return this.GetRefEntity(OnhandAdjustProperty);
            }
            set
            {
                this.SetRefEntity(OnhandAdjustProperty, value);
            }
        }
        
        /// <summary>
        /// 库存属性调整明细
        /// </summary>
        public double OnhandAdjustDetailId
        {
            get
            {
                return (double)this.GetRefId(OnhandAdjustDetailIdProperty);
            }
            set
            {
                this.SetRefId(OnhandAdjustDetailIdProperty, value);
            }
        }
        
        /// <summary>
        /// 库存属性调整明细
        /// </summary>
        public OnhandAdjustDetail OnhandAdjustDetail
        {
            get
            {
                // The detail line reached through OnhandAdjustDetailIdProperty.
                return this.GetRefEntity(OnhandAdjustDetailProperty);
            }
            set
            {
                this.SetRefEntity(OnhandAdjustDetailProperty, value);
            }
        }
        
        /// <summary>
        /// 原货主编码
        /// </summary>
        public string StorerCode
        {
            get
            {
                return this.GetProperty(StorerCodeProperty);
            }
            set
            {
                this.SetProperty(StorerCodeProperty, value);
            }
        }
        
        /// <summary>
        /// 原库存状态
        /// </summary>
        public OnhandState OnhandState
        {
            get
            {
                return this.GetProperty(OnhandStateProperty);
            }
            set
            {
                this.SetProperty(OnhandStateProperty, value);
            }
        }
        
        /// <summary>
        /// 原项目号
        /// </summary>
        public string ProjectNo
        {
            get
            {
                return this.GetProperty(ProjectNoProperty);
            }
            set
            {
                this.SetProperty(ProjectNoProperty, value);
            }
        }
        
        /// <summary>
        /// 原任务号
        /// </summary>
        public string TaskNo
        {
            get
            {
                return this.GetProperty(TaskNoProperty);
            }
            set
            {
                this.SetProperty(TaskNoProperty, value);
            }
        }
        
        /// <summary>
        /// 新货主编码
        /// </summary>
        public string NewStorerCode
        {
            get
            {
                return this.GetProperty(NewStorerCodeProperty);
            }
            set
            {
                this.SetProperty(NewStorerCodeProperty, value);
            }
        }
        
        /// <summary>
        /// 新库存状态
        /// </summary>
        public OnhandState? NewOnhandState
        {
            get
            {
                // May return null when no new state has been set, since the registration uses
                // OnhandState?.
                return this.GetProperty(NewOnhandStateProperty);
            }
            set
            {
                this.SetProperty(NewOnhandStateProperty, value);
            }
        }
        
        /// <summary>
        /// 新项目号
        /// </summary>
        public string NewProjectNo
        {
            get
            {
                return this.GetProperty(NewProjectNoProperty);
            }
            set
            {
                this.SetProperty(NewProjectNoProperty, value);
            }
        }
        
        /// <summary>
        /// 新任务号
        /// </summary>
        public string NewTaskNo
        {
            get
            {
                return this.GetProperty(NewTaskNoProperty);
            }
            set
            {
                this.SetProperty(NewTaskNoProperty, value);
            }
        }
        
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get
            {
                // Read-only; the value comes from the Item.Code view path, so it changes only
                // through the Item reference.
                return this.GetProperty(ItemCodeProperty);
            }
        }
        
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get
            {
                return this.GetProperty(ItemNameProperty);
            }
        }
        
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get
            {
                return this.GetProperty(ItemSpecificationModelProperty);
            }
        }
        
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName
        {
            get
            {
                return this.GetProperty(ItemUnitNameProperty);
            }
        }
        
        /// <summary>
        /// 库存属性调整单号
        /// </summary>
        public string OnhandAdjustNo
        {
            get
            {
                // Read-only; taken from the parent bill's No through the view path.
                return this.GetProperty(OnhandAdjustNoProperty);
            }
        }
        
        /// <summary>
        /// 库存属性调整明细行号
        /// </summary>
        public string DetailLineNo
        {
            get
            {
                // Read-only; taken from the referenced detail line's LineNo.
                return this.GetProperty(DetailLineNoProperty);
            }
        }
    }
    
    /// <summary>
    /// Persistence configuration for OnhandAdjustSn, internal to this assembly.
    /// </summary>
    internal class OnhandAdjustSnConfig : EntityConfig<OnhandAdjustSn>
    {
        /// <summary>
        /// 配置Meta信息
        /// </summary>
        protected override void ConfigMeta()
        {
            // Maps the entity to INV_ONHAND_ADJUST_SN and maps all registered properties to
            // columns.
            this.Meta.MapTable("INV_ONHAND_ADJUST_SN").MapAllProperties();
            // Sets the ItemExtProp column length to 480 after MapAllProperties has mapped it; the
            // declared MaxLength stays 120.
            this.Meta.Property(OnhandAdjustSn.ItemExtPropProperty).ColumnMeta.HasLength(480);
            // Sets the ItemExtPropName column length to 2000, while its declared MaxLength stays
            // 500.
            this.Meta.Property(OnhandAdjustSn.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            this.Meta.EnablePhantoms();
        }
    }
    
}
