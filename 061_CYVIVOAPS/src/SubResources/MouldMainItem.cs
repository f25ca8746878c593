/*
 * Defines the main material record of a mould and its table mapping. The record holds quantity,
 * standard time, a shared-mould flag, insert properties, an item reference with view columns, a
 * lazily obtained list of attach items, and a Parent reference to the mould. Rules require
 * quantity and standard time above zero, a unique mould and item pair, and a moulding step in the
 * item's process route when a route list is returned. The compare rule builds this main item's set
 * of codes, merging stored attach items with unsaved additions and deletions. It then passes that
 * set with each other main item's codes of the same mould to SubResourceController.CompareList,
 * and a true result breaks the rule.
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
using System.Collections.Generic;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;
using CYVIVO.APS.Kitting;
using System.ComponentModel;

namespace CYVIVO.APS.SubResources
{
    /// <summary>
    /// 模具主料信息
    /// </summary>
    [Serializable]
    [Label("模具主料信息")]
    [ChildEntity]
    public class MouldMainItem : DataEntity //DataEntity
    {
        /// <summary>
        /// Creator and updater both start as AppRuntime.IdentityId, and both timestamps take
        /// DateTime.Now in local time.
        /// </summary>
        public MouldMainItem()
        {
            this.CreateBy = AppRuntime.IdentityId;
            this.CreateDate = DateTime.Now;
            this.UpdateBy = AppRuntime.IdentityId;
            this.UpdateDate = DateTime.Now;
        }

        #region 属性

        #region Qty
        /// <summary>
        /// 数量 
        /// </summary>
        [Required]
        [MinValue(0)]
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<MouldMainItem>.Register(e => e.Qty);
        /// <summary>
        /// Zero is allowed by MinValue(0) but rejected by MouldMainItemQtyRule, so only positive
        /// quantities pass validation.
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
        [Required]
        [MinValue(0)]
        [Label("标准工时(s/单位)")]//SAM
        public static readonly Property<decimal> SamProperty = P<MouldMainItem>.Register(e => e.Sam);
        /// <summary>
        /// Unlike the attach item's Sam, this one is Required. MouldMainItemSamRule still rejects
        /// zero.
        /// </summary>
        public decimal Sam
        {
            get { return GetProperty(SamProperty); }
            set { this.SetProperty(SamProperty, value); }
        }
        #endregion

        #region IsSameMode

        /// <summary>
        /// 是否共模 
        /// </summary>
        [Required]
        [Label("是否共模")]
        public static readonly Property<bool> IsSameModeProperty = P<MouldMainItem>.Register(e => e.IsSameMode);
        public bool IsSameMode
        {
            get { return GetProperty(IsSameModeProperty); }
            set { SetProperty(IsSameModeProperty, value); }
        }
        #endregion

        #region InsertProperties

        /// <summary>
        /// 镶件属性 
        /// </summary>
        [MaxLength(2000)]
        [Label("镶件属性")]
        public static readonly Property<string> InsertPropertiesProperty = P<MouldMainItem>.Register(e => e.InsertProperties);
        /// <summary>
        /// The value is capped at 2000 characters by the attribute, while MouldMainItemConfig gives
        /// the column a length of 4000.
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
        public static readonly IRefIdProperty ItemIdProperty = P<MouldMainItem>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// ItemProperty is registered against this id. MouldMainItemNotDuplicate and
        /// MouldMainItemIsMoldingRule both key on it.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<MouldMainItem>.RegisterRef(e => e.Item, ItemIdProperty);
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
        public static readonly Property<string> ItemNameProperty = P<MouldMainItem>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        #endregion

        #region ItemUnit

        /// <summary>
        /// 物料单位
        /// </summary>
        [Label("物料单位")]
        public static readonly Property<string> ItemUnitProperty = P<MouldMainItem>.RegisterView(e => e.ItemUnit, p => p.Item.Unit.Name);
        /// <summary>
        /// The unit name is read two references deep, through Item.Unit.Name, and has no setter.
        /// </summary>
        public string ItemUnit
        {
            get { return GetProperty(ItemUnitProperty); }
        }
        #endregion  

        #region ItemSpecificationModel

        /// <summary>
        /// 物料规格型号
        /// </summary>
        [Label("物料规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<MouldMainItem>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        #endregion      

        #region MouldAttachItemList

        /// <summary>
        /// 附带料信息
        /// </summary>        
        public static readonly ListProperty<EntityList<MouldAttachItem>> MouldAttachItemListProperty = P<MouldMainItem>.RegisterList(e => e.MouldAttachItemList);
        /// <summary>
        /// The list is read-only and comes from GetLazyList. The compare rule reads both its items
        /// and its DeletedList to reflect unsaved changes.
        /// </summary>
        public EntityList<MouldAttachItem> MouldAttachItemList
        {
            get { return GetLazyList(MouldAttachItemListProperty); }
        }

        #endregion

        #region Mould
        /// <summary>
        /// 模具
        /// </summary>
        public static readonly IRefIdProperty MouldIdProperty = P<MouldMainItem>.RegisterRefId(e => e.MouldId, ReferenceType.Parent);
        /// <summary>
        /// Marked Parent, this ties the main item to its mould. GetMouldMainItemList is queried by
        /// this id in the compare rule.
        /// </summary>
        public double MouldId
        {
            get { return GetRefId(MouldIdProperty); }
            set { SetRefId(MouldIdProperty, value); }
        }

        public static readonly RefEntityProperty<SubResource> MouldProperty = P<MouldMainItem>.RegisterRef(e => e.Mould, MouldIdProperty);
        public SubResource Mould
        {
            get { return GetRefEntity<SubResource>(MouldProperty); }
            set { SetRefEntity(MouldProperty, value); }
        }
        #endregion
        #endregion

    }

    // ReSharper disable once InconsistentNaming
    internal class MouldMainItemConfig : EntityConfig<MouldMainItem>
    {
        protected override void ConfigMeta()
        {
            // The entity maps to the APS_MOULD_MAIN_ITEM table, with every registered property
            // mapped.
            Meta.MapTable("APS_MOULD_MAIN_ITEM").MapAllProperties();
            // Only InsertProperties gets an explicit column length here.
            Meta.Property(MouldMainItem.InsertPropertiesProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
    #region Rule


    /// <summary>
    /// 主料信息数量验证
    /// </summary>
    [DisplayName("主料信息数量验证")]
    [Description("数量必须大于0")]
    public class MouldMainItemQtyRule : EntityRule<MouldMainItem> //规则
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var mouldMainItem = entity as MouldMainItem;

            if (mouldMainItem.Qty <= 0)
            {
                e.BrokenDescription = "主料信息的数量必须大于0!".L10N();
            }
        }
    }

    /// <summary>
    /// 主料信息的工艺定额验证
    /// </summary>
    [DisplayName("主料信息的工艺定额验证")]
    [Description("工艺定额必须大于0")]
    public class MouldMainItemSamRule : EntityRule<MouldMainItem> //规则
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var mouldMainItem = entity as MouldMainItem;

            if (mouldMainItem.Sam <= 0)
            {
                e.BrokenDescription = "主料信息的工艺定额必须大于0!".L10N();
            }
        }
    }

    /// <summary>
    /// 同一个模具，主料编码不能重复
    /// </summary>
    [DisplayName("同一个模具，主料编码不能重复")]
    [Description("同一个模具，主料编码不能重复")]
    public class MouldMainItemNotDuplicate : NotDuplicateRule<MouldMainItem>
    {
        public MouldMainItemNotDuplicate()
        {
            // Mould and item are unique together. Two main items on item 7 under mould 3 clash,
            // while item 7 under another mould is allowed.
            Properties.Add(MouldMainItem.MouldIdProperty);
            Properties.Add(MouldMainItem.ItemIdProperty);
            // The message is a fixed string and is not passed through L10N.
            MessageBuilder = e => "同一个模具，主料编码不能重复!";
        }
    }

    /// <summary>
    /// 主料信息验证规则
    /// </summary>
    [DisplayName("主料信息验证规则")]
    [Description("主料编码、附带料编码组合不能重复")]
    public class MouldMainItemAndMouldAttachItemCompareRule : EntityRule<MouldMainItem>
    {
        public MouldMainItemAndMouldAttachItemCompareRule()
        {
            // Like the attach item's item check, this runs only for entities being added or
            // updated.
            Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var mouldMainItem = entity as MouldMainItem;

            // mainCodeList will hold this main item's own code first, followed by its attach
            // codes. codeList is a buffer that is refilled for each other main item.
            var mainCodeList = new List<string>();
            var codeList = new List<string>();
            #region 验证主料编码、附带料编码组合不能重复
            // Without an Item there is no main code to compare, so the rule passes without
            // querying anything.
            if (mouldMainItem.Item != null)
            {
                mainCodeList.Add(mouldMainItem.Item.Code);
                // Stored attach items are looked up by this main item's Id. For an unsaved main
                // item, the in-memory list supplies the codes.
                var allMouldAttachItem = AppRuntime.Service.Resolve<SubResourceController>().GetMouldAttachItemsByMainItem(mouldMainItem.Id);
                // This is the in-memory child list, including unsaved edits, that the stored rows
                // are reconciled against next.
                var mouldAttachItemList = mouldMainItem.MouldAttachItemList;
                // Stored attach items are fetched, minus those already removed in the unsaved
                // list and those still in the in-memory list (whose current code is taken from
                // there); their codes are then merged with the in-memory children. For example,
                // stored codes {B, C}, C deleted and D added, with main A, gives [A, B, D].
                var allMouldAttachItemList = allMouldAttachItem.Where(p => !mouldAttachItemList.DeletedList.OfType<MouldAttachItem>().Any(q => q.Id == p.Id) && !mouldAttachItemList.Any(q => q.Id == p.Id)).Select(p=>p.Item.Code).ToList();
                // Only in-memory children that already have an Item contribute a code.
                allMouldAttachItemList.AddRange(mouldAttachItemList.Where(p => p.Item!=null).Select(p => p.Item.Code));
                mainCodeList.AddRange(allMouldAttachItemList);
                // Duplicates are removed so that a code listed more than once, by two attach items
                // or by the main item and an attach item, counts once.
                mainCodeList = mainCodeList.Distinct().ToList();
  
                // All stored main items of the same mould are fetched, so the rule compares
                // against every sibling.
                var mouldMainItemList = AppRuntime.Service.Resolve<SubResourceController>().GetMouldMainItemList(mouldMainItem.MouldId);
                foreach (var m in mouldMainItemList)
                {
                    // mainCodeList[0] is this main item's own code, added first. Skipping matching
                    // codes excludes this record itself and any sibling on the same item, which
                    // MouldMainItemNotDuplicate covers.
                    if (m.Item.Code != mainCodeList[0])
                    {

                        // The sibling's codes are its main code plus its attach codes. They are
                        // not made distinct, unlike mainCodeList.
                        codeList.Add(m.Item.Code);
                        codeList.AddRange(m.MouldAttachItemList.Select(p => p.Item.Code));
                        // For example, saving main A with attach B against sibling X with attach Y
                        // passes [A, B] and [X, Y]. Whatever CompareList decides for that pair
                        // determines the outcome.
                        var result = AppRuntime.Service.Resolve<SubResourceController>().CompareList(mainCodeList, codeList);
                        // Clearing here keeps the next sibling's codes from piling onto this
                        // one's.
                        codeList.Clear();
                        if (result)
                        {
                            // The loop does not stop on a hit, so later matches set the same
                            // message again.
                            e.BrokenDescription = "主料编码、附带料编码组合不能重复!".L10N();
                        }
                    }                    
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// 主料信息验证规则
    /// </summary>
    [DisplayName("主料信息验证规则")]
    [Description("主料绑定的制程路线必须有注塑类型")]
    public class MouldMainItemIsMoldingRule : EntityRule<MouldMainItem>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as MouldMainItem;
            // The process techs for the main item's ItemId are fetched through
            // ProcessTechController.
            EntityList<ProcessTech> ptlist = AppRuntime.Service.Resolve<ProcessTechController>().GetProcessTechLists(item.ItemId);
            // A null result skips the check. An empty list fails, because Any finds no moulding
            // entry.
            if (ptlist != null)
            {
                if (!ptlist.Any(p => p.AlgorithmMarking == AlgorithmMarking.Molding))
                {
                    e.BrokenDescription = "主料绑定的制程路线节点必须有注塑类型的制程!".L10N();
                }
            }
        }
    }
    #endregion
}
