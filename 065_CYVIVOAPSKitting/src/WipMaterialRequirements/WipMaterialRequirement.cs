/*
 * Root entity holding one material requirement row of a work-in-progress work order: process
 * number, per-unit usage, required, issued and not-issued quantities, extension property strings,
 * and references to an Item and a WipWo. Every value is stored through a static Property
 * descriptor registered with P<WipMaterialRequirement>, and the instance properties only get or
 * set through it. The view properties read name, code, source type and the extension flag through
 * the Item reference instead of holding values of their own.
 */
using System;
using CYVIVO.APS.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.WipMaterialRequirements
{
    /// <summary>
    /// 在制工单物料需求
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("在制工单物料需求")]
    public class WipMaterialRequirement : DataEntity
    {
      
        /// <summary>
        /// 工序序号
        /// <para>用于关联工序BOM表的工序序号</para>
        /// </summary>
        [Label("工序序号")]
        public static readonly Property<int?> ProcessNumProperty =
            P<WipMaterialRequirement>.Register(e => e.ProcessNum);
        /// <summary>
        /// 工序序号
        /// <para>用于关联工序BOM表的工序序号</para>
        /// </summary>
        public int? ProcessNum
        {
            // Null stands for no process number, so an unset value stays distinct from zero.
            get { return GetProperty(ProcessNumProperty); }
            set { SetProperty(ProcessNumProperty, value); }
        }

        /// <summary>
        /// 装配件单位用量
        /// <para>表示：生产一个父项物料需要该物料的数量</para>
        /// </summary>
        [Label("装配件单位用量")]
        public static readonly Property<decimal?> QtyPerItemProperty =
            P<WipMaterialRequirement>.Register(e => e.QtyPerItem);
        /// <summary>
        /// 装配件单位用量
        /// <para>表示：生产一个父项物料需要该物料的数量</para>
        /// </summary>
        public decimal? QtyPerItem
        {
            // Nullable, so an unset usage reads as null rather than 0; nothing in this class
            // multiplies it into Requirement.
            get { return GetProperty(QtyPerItemProperty); }
            set { SetProperty(QtyPerItemProperty, value); }
        }

        /// <summary>
        /// 需求量
        /// </summary>
        [Label("需求量")]
        public static readonly Property<decimal> RequirementProperty =
            P<WipMaterialRequirement>.Register(e => e.Requirement);
        /// <summary>
        /// 需求量
        /// </summary>
        public decimal Requirement
        {
            // Plain decimal, unlike the nullable QtyPerItem, so the requirement always reads as a
            // number.
            get { return GetProperty(RequirementProperty); }
            set { SetProperty(RequirementProperty, value); }
        }

        /// <summary>
        /// 已发料量
        /// </summary>
        [Label("已发料量")]
        public static readonly Property<decimal> IssuedQtyProperty =
            P<WipMaterialRequirement>.Register(e => e.IssuedQty);
        /// <summary>
        /// 已发料量
        /// </summary>
        public decimal IssuedQty
        {
            get { return GetProperty(IssuedQtyProperty); }
            set { SetProperty(IssuedQtyProperty, value); }
        }

        /// <summary>
        /// 未发料量
        /// </summary>
        [Label("未发料数量")]
        public static readonly Property<decimal> NotIssuedQtyProperty =
            P<WipMaterialRequirement>.Register(e => e.NotIssuedQty);
        /// <summary>
        /// 未发料量
        /// </summary>
        public decimal NotIssuedQty
        {
            // Stored as its own value; this class does not derive it from Requirement minus
            // IssuedQty. With Requirement 10 and IssuedQty 4 it returns whatever was last set, not
            // 6.
            get { return GetProperty(NotIssuedQtyProperty); }
            set { SetProperty(NotIssuedQtyProperty, value); }
        }

        /// <summary>
        /// 关联父项ID
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty =
            P<WipMaterialRequirement>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Strong);
        /// <summary>
        /// 关联父项ID
        /// </summary>
        public double ItemId
        {
            // Raw id behind ItemProperty, registered as a Strong reference, whereas WipWoId is
            // Normal. The (double) unbox needs GetRefId to return a boxed double.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 关联物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty =
            P<WipMaterialRequirement>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 关联物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            // Resolves the Item whose id is ItemId. ItemProperty is registered against
            // ItemIdProperty, so the entity and the id describe the same link.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty =
            P<WipMaterialRequirement>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label(" 扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty =
            P<WipMaterialRequirement>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 物料启动扩展属性
        /// </summary>
        public static readonly Property<bool> ItemEnableExtendPropertyProperty =
            P<WipMaterialRequirement>.RegisterView(e => e.ItemEnableExtendProperty,
                                                    p => p.Item.EnableExtendProperty);
        /// <summary>
        /// 物料启动扩展属性
        /// </summary>
        public bool ItemEnableExtendProperty
        {
            // Registered as a view of Item.EnableExtendProperty, so its value comes from the
            // linked Item, like the view properties below.
            get { return GetProperty(ItemEnableExtendPropertyProperty); }
            set { SetProperty(ItemEnableExtendPropertyProperty, value); }
        }

        #region External Relation Definition

        /// <summary>
        /// 在制工单
        /// </summary>
        [Label("在制工单")]
        public static readonly IRefIdProperty WipWoIdProperty =
            P<WipMaterialRequirement>.RegisterRefId<double>(e => e.WipWoId, ReferenceType.Normal);
        /// <summary>
        /// 在制工单
        /// </summary>
        public double WipWoId
        {
            // Id of the work order this row belongs to, unboxed from GetRefId the same way as
            // ItemId.
            get { return (double)GetRefId(WipWoIdProperty); }
            set { SetRefId(WipWoIdProperty, value); }
        }

        /// <summary>
        /// 在制工单
        /// </summary>
        public static readonly RefEntityProperty<WipWo> WipWoProperty =
            P<WipMaterialRequirement>.RegisterRef(e => e.WipWo, WipWoIdProperty);
        /// <summary>
        /// 在制工单
        /// </summary>
        public WipWo WipWo
        {
            // Resolves the WipWo identified by WipWoId through WipWoProperty.
            get { return GetRefEntity(WipWoProperty); }
            set { SetRefEntity(WipWoProperty, value); }
        }

        #endregion

        #region View Property
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<WipMaterialRequirement>.RegisterView(e => e.ItemName,
                                                    p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // Getter only: the name follows the linked Item and cannot be set on this entity.
            get { return GetProperty(ItemNameProperty); }
        }


        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<WipMaterialRequirement>.RegisterView(e => e.ItemCode,
                                                     p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Getter only: the code is read through the Item reference.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty =
            P<WipMaterialRequirement>.RegisterView(e => e.ItemSourceType,
                                                     p => p.Item.ItemSourceType);
        /// <summary>
        /// 类型
        /// </summary>
        public ItemSourceType? ItemSourceType
        {
            // Getter only; typed as nullable ItemSourceType and read through the Item reference.
            get { return GetProperty(ItemSourceTypeProperty); }
        }
        #endregion
    }
}
