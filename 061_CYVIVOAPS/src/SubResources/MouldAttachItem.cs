/*
 * Defines a child record that attaches a secondary material to a mould under one main material. It
 * holds quantity, standard time, insert properties and references to the item, the mould and the
 * parent MouldMainItem, plus read-only view columns taken from the referenced item. Five rules
 * validate it: quantity and standard time must be above zero, and the mould, main item and item
 * must be unique together. The item must also differ from the parent main item's item, and its
 * process route must include a moulding step whenever a route list comes back. Each rule reports
 * failure by setting BrokenDescription on the rule arguments.
 */
using System;
using CYVIVO;
using CYVIVO.Items;
using CYVIVO.Domain;
using System.Linq;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;
using CYVIVO.APS.Kitting;
using System.ComponentModel;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.SubResources
{
    /// <summary>
    /// 模具附料信息
    /// </summary>
    [Serializable]
    [Label("模具附料信息")]
    [ChildEntity]
    public partial class MouldAttachItem : DataEntity //DataEntity
    {
        #region 属性
        #region Qty

        /// <summary>
        /// 数量 
        /// </summary>
        [Required]
        [MinValue(0)]
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<MouldAttachItem>.Register(e => e.Qty);
        /// <summary>
        /// MinValue(0) still admits zero, but MouldAttachItemQtyRule below rejects any value not
        /// above zero, so the effective range is strictly positive.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        #endregion

        #region Sam

        /// <summary>
        /// 工艺定额 
        /// </summary>
        [MinValue(0)]
        [Label("标准工时(s/单位)")]//SAM
        public static readonly Property<decimal> SamProperty = P<MouldAttachItem>.Register(e => e.Sam);
        /// <summary>
        /// Unlike Qty, this property is not Required. Any value not above zero is still rejected by
        /// MouldAttachItemSamRule.
        /// </summary>
        public decimal Sam
        {
            get { return GetProperty(SamProperty); }
            set { this.SetProperty(SamProperty, value); }
        }
        #endregion

        #region InsertProperties

        /// <summary>
        /// 镶件属性 
        /// </summary>
        [MaxLength(2000)]
        [Label("镶件属性")]
        public static readonly Property<string> InsertPropertiesProperty = P<MouldAttachItem>.Register(e => e.InsertProperties);
        /// <summary>
        /// The attribute caps the value at 2000 characters, while MouldAttachItemConfig sizes the
        /// table column at 4000.
        /// </summary>
        public string InsertProperties
        {
            get { return GetProperty(InsertPropertiesProperty); }
            set { this.SetProperty(InsertPropertiesProperty, value); }
        }
        #endregion

        #region Item

        /// <summary>
        /// 物料 
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<MouldAttachItem>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// ItemProperty is registered against this id property, so the Item entity is reached
        /// through this key.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<MouldAttachItem>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion

        #region ItemName

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MouldAttachItem>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// This is a view value with no setter. It reads Item.Name from the referenced item rather
        /// than a stored field.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion

        #region ItemSpecificationModel

        /// <summary>
        /// 物料规格型号
        /// </summary>
        [Label("物料规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<MouldAttachItem>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        #endregion

        #region ItemUnit

        /// <summary>
        /// 物料单位 
        /// </summary>
        [Label("物料单位")]
        public static readonly Property<string> ItemUnitProperty = P<MouldAttachItem>.RegisterView(e => e.ItemUnit, p => p.Item.Unit.Name);
        /// <summary>
        /// The view path goes two references deep, through Item.Unit to the unit's Name.
        /// </summary>
        public string ItemUnit
        {
            get { return GetProperty(ItemUnitProperty); }
        }
        #endregion

        #region Mould
        /// <summary>
        /// 模具
        /// </summary>
        [Label("模具")]
        public static readonly IRefIdProperty MouldIdProperty = P<MouldAttachItem>.RegisterRefId(e => e.MouldId);
        /// <summary>
        /// This is a plain reference, while MouldMainItemId below is marked Parent. Both ids form
        /// part of the key in MouldAttachItemNotDuplicate.
        /// </summary>
        public double MouldId
        {
            get { return GetRefId(MouldIdProperty); }
            set { SetRefId(MouldIdProperty, value); }
        }

        public static readonly RefEntityProperty<SubResource> MouldProperty = P<MouldAttachItem>.RegisterRef(e => e.Mould, MouldIdProperty);
        public SubResource Mould
        {
            get { return GetRefEntity<SubResource>(MouldProperty); }
            set { SetRefEntity(MouldProperty, value); }
        }
        #endregion

        #region MouldMainItem
        /// <summary>
        /// 模具主料信息
        /// </summary>
        [Label("模具主料信息")]
        public static readonly IRefIdProperty MouldMainItemIdProperty = P<MouldAttachItem>.RegisterRefId(e => e.MouldMainItemId, ReferenceType.Parent);
        /// <summary>
        /// Marked ReferenceType.Parent, this links the record to the MouldMainItem whose
        /// MouldAttachItemList holds it.
        /// </summary>
        public double MouldMainItemId
        {
            get { return GetRefId(MouldMainItemIdProperty); }
            set { SetRefId(MouldMainItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<MouldMainItem> MouldMainItemProperty = P<MouldAttachItem>.RegisterRef(e => e.MouldMainItem, MouldMainItemIdProperty);
        public MouldMainItem MouldMainItem
        {
            get { return GetRefEntity<MouldMainItem>(MouldMainItemProperty); }
            set { SetRefEntity(MouldMainItemProperty, value); }
        }
        #endregion
        #endregion

    }
    #region Rule

    /// <summary>
    /// 附带料信息的数量验证
    /// </summary>
    [DisplayName("附带料信息的数量验证")]
    [Description("附带料信息的数量必须大于0")]
    public class MouldAttachItemQtyRule : EntityRule<MouldAttachItem> //规则
    {
        /// <summary>
        /// Zero counts as broken. For example, Qty 0 fails and Qty 0.5 passes.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var mouldAttachItem = entity as MouldAttachItem;

            if (mouldAttachItem.Qty <= 0)
            {
                e.BrokenDescription = "附带料信息的数量必须大于0!".L10N();
            }
        }
    }

    /// <summary>
    /// 附带料信息的工艺定额验证
    /// </summary>
    [DisplayName("附带料信息的工艺定额验证")]
    [Description("工艺定额必须大于0")]
    public class MouldAttachItemSamRule : EntityRule<MouldAttachItem> //规则
    {
        /// <summary>
        /// Zero fails here as well. For example, Sam 0 sets the broken message and Sam 12.5 passes.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var mouldAttachItem = entity as MouldAttachItem;

            if (mouldAttachItem.Sam <= 0)
            {
                e.BrokenDescription = "附带料信息的工艺定额必须大于0!".L10N();
            }
        }
    }

    /// <summary>
    /// 同一个主料，附带料编码不能重复
    /// </summary>
    [DisplayName("同一个主料，附带料编码不能重复")]
    [Description("同一个主料，附带料编码不能重复")]
    public class MouldAttachItemNotDuplicate : NotDuplicateRule<MouldAttachItem>
    {
        /// <summary>
        /// The three ids are checked as one combination. Item 5 twice under the same mould and main
        /// item clashes, but item 5 under a different main item of the same mould does not.
        /// </summary>
        public MouldAttachItemNotDuplicate()
        {
            Properties.Add(MouldAttachItem.MouldIdProperty);
            Properties.Add(MouldAttachItem.MouldMainItemIdProperty);
            Properties.Add(MouldAttachItem.ItemIdProperty);
            // This message is a fixed string, while the other rules in this file pass theirs
            // through L10N.
            MessageBuilder = e => "同一个主料，附带料编码不能重复!";
        }
    }

    /// <summary>
    /// 同一个模具同一个共模的里面物料不能重复
    /// </summary>
    [DisplayName("同一个模具同一个共模的里面物料不能重复")]
    [Description("同一个模具同一个共模的里面物料不能重复")]
    public class MouldAMainItemAndMouldAttachItemNotDuplicate : EntityRule<MouldAttachItem>
    {
        public MouldAMainItemAndMouldAttachItemNotDuplicate()
        {
            // The rule runs only when the entity is being added or updated.
            Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var mouldAttachItem = entity as MouldAttachItem;
            // The attach item's item id is compared with the item id of the parent main item,
            // loaded through the reference. For example, main item on item 10 and attach item on
            // item 10 breaks the rule.
            if (mouldAttachItem != null && mouldAttachItem.ItemId == mouldAttachItem.MouldMainItem.ItemId)
            {
                // The message names the duplicated material by the attach item's Item.Code.
                e.BrokenDescription = "同一个模具同一个共模的里面物料[{0}]不能重复!".L10nFormat(mouldAttachItem.Item.Code);
            }
        }
    }

    /// <summary>
    /// 附带料信息验证规则
    /// </summary>
    [DisplayName("附带料信息验证规则")]
    [Description("附带料绑定的制程路线必须有注塑类型")]
    public class MouldAttachItemIsMoldingRule : EntityRule<MouldAttachItem>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as MouldAttachItem;
            // The process techs for the attach item's ItemId are fetched through
            // ProcessTechController, resolved from the service container.
            EntityList<ProcessTech> ptlist = AppRuntime.Service.Resolve<ProcessTechController>().GetProcessTechLists(item.ItemId);
            // A null list skips the check entirely. An empty non-null list fails, because Any
            // returns false when there are no entries.
            if (ptlist != null)
            {
                if (!ptlist.Any(p => p.AlgorithmMarking == AlgorithmMarking.Molding))
                {
                    e.BrokenDescription = "附带料绑定的制程路线节点必须有注塑类型的制程!".L10N();
                }
            }
        }
    }
    #endregion
}
