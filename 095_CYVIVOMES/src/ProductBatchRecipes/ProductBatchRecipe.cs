/*
 * Defines the product batch recipe header entity and its configuration. The entity builds on
 * RecipeBase, holds nullable links to a production note, machine, standard recipe, equipment
 * account, equipment model, item, spin plate and work order, and stores its own actual weight,
 * flags and change date. It owns two child lists, details and attachments. A block of view
 * properties reads codes, names and weights through those links, mainly through StandardRecipe.
 * ProductBatchRecipeConfig maps every property to PRO_BATCH_RECIPE except IsFirst, and adds a rule
 * that allows at most one detail row flagged IsFirst.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EMS;
using CYVIVO.Resources;
using CYVIVO.Equipments;
using CYVIVO.Items;
using CYVIVO.Common.Attachments;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.Recipes;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Items.Items;
using CYVIVO.MES.StandardRecipes;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Equipments.Models;

namespace CYVIVO.MES.ProductBatchRecipes
{
    /// <summary>
    /// 产品批次配方抬头
    /// <para>表 <c>Pro_Batch_Recipe</c> 的实体。</para>
    /// <para>产品批次配方抬头。</para>
    /// </summary>
    [Serializable]
    [CYVIVO.ObjectModel.Label("产品批次配方")]
    [RootEntity]
    [ConditionQueryType(typeof(ProductBatchRecipeCriteria))]
    public class ProductBatchRecipe : RecipeBase
    {
        /// <summary>
        /// Each reference here is a pair. An id property is registered as double, and an entity
        /// property is bound to that id property. The CLR accessors go through
        /// GetRefNullableId/SetRefNullableId, so a null id means no link, and they go through
        /// GetRefEntity/SetRefEntity for the object.
        /// </summary>
        [CYVIVO.ObjectModel.Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProductBatchRecipe>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Normal);
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ProductBatchRecipe>.RegisterRef<ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);

        public double? ProductionNoteId
        {
            // The stored id is cast to double?, so callers must handle null when no production
            // note is linked.
            get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
            set { SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// Both the id and the entity property carry the same label, and the target is a
        /// WipResource rather than an equipment type.
        /// </summary>
        [CYVIVO.ObjectModel.Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProductBatchRecipe>.RegisterRefId<double>(e => e.MachineId, ReferenceType.Normal);
        [CYVIVO.ObjectModel.Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProductBatchRecipe>.RegisterRef<WipResource>(e => e.Machine, MachineIdProperty);

        public double? MachineId
        {
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("标准配方")]
        public static readonly IRefIdProperty StandardRecipeIdProperty = P<ProductBatchRecipe>.RegisterRefId<double>(e => e.StandardRecipeId, ReferenceType.Normal);
        public static readonly RefEntityProperty<StandardRecipe> StandardRecipeProperty = P<ProductBatchRecipe>.RegisterRef<StandardRecipe>(e => e.StandardRecipe, StandardRecipeIdProperty);

        public double? StandardRecipeId
        {
            get { return (double?)GetRefNullableId(StandardRecipeIdProperty); }
            set { SetRefNullableId(StandardRecipeIdProperty, value); }
        }

        public StandardRecipe StandardRecipe
        {
            get { return GetRefEntity(StandardRecipeProperty); }
            set { SetRefEntity(StandardRecipeProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("子设备")]
        public static readonly IRefIdProperty ChildEquipIdProperty = P<ProductBatchRecipe>.RegisterRefId<double>(e => e.ChildEquipId, ReferenceType.Normal);
        /// <summary>
        /// The entity property is registered against the EquipAccount accessor, not a
        /// ChildEquip-named one. The view paths ChildEquipCode and ChildEquipName therefore go
        /// through p.EquipAccount while still reading the id held in ChildEquipId.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> ChildEquipProperty = P<ProductBatchRecipe>.RegisterRef<EquipAccount>(e => e.EquipAccount, ChildEquipIdProperty);

        public double? ChildEquipId
        {
            get { return (double?)GetRefNullableId(ChildEquipIdProperty); }
            set { SetRefNullableId(ChildEquipIdProperty, value); }
        }

        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(ChildEquipProperty); }
            set { SetRefEntity(ChildEquipProperty, value); }
        }

        /// <summary>
        /// ActualWeigh is a non-nullable decimal stored on this row. The standard weight it can be
        /// compared with is StandardWeigh, a view over StandardRecipe.BatchWeight.
        /// </summary>
        [CYVIVO.ObjectModel.Label("实际批重")]
        public static readonly Property<decimal> ActualWeighProperty = P<ProductBatchRecipe>.Register(e => e.ActualWeigh);
        public decimal ActualWeigh
        {
            get { return GetProperty(ActualWeighProperty); }
            set { SetProperty(ActualWeighProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("设备型号")]
        public static readonly IRefIdProperty EquipModelIdProperty = P<ProductBatchRecipe>.RegisterRefId<double>(e => e.EquipModelId, ReferenceType.Normal);
        public static readonly RefEntityProperty<EquipModel> EquipModelProperty = P<ProductBatchRecipe>.RegisterRef<EquipModel>(e => e.EquipModel, EquipModelIdProperty);

        public double? EquipModelId
        {
            get { return (double?)GetRefNullableId(EquipModelIdProperty); }
            set { SetRefNullableId(EquipModelIdProperty, value); }
        }

        public EquipModel EquipModel
        {
            get { return GetRefEntity(EquipModelProperty); }
            set { SetRefEntity(EquipModelProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProductBatchRecipe>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProductBatchRecipe>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }

        }

        /// <summary>
        /// 取得 明细。
        /// </summary>
        [CYVIVO.ObjectModel.Label("产品批次配方明细")]
        public static readonly ListProperty<EntityList<ProductBatchRecipeDetail>> DetailListProperty = P<ProductBatchRecipe>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 取得 明细。
        /// </summary>
        public EntityList<ProductBatchRecipeDetail> DetailList
        {
            // The list is exposed only through a getter, so rows are added to or removed from the
            // returned EntityList instead of being replaced. The validation rule in
            // ProductBatchRecipeConfig reads this list.
            get { return GetLazyList(DetailListProperty); }
        }

        /// <summary>
        /// 附件
        /// </summary>
        [CYVIVO.ObjectModel.Label("附件")]
        public static readonly ListProperty<EntityList<ProductBatchRecipeAttachment>> AttachmentListProperty = P<ProductBatchRecipe>.RegisterList(e => e.AttachmentList);
        public EntityList<ProductBatchRecipeAttachment> AttachmentList
        {
            // Attachments follow the same getter-only pattern; each element is a
            // ProductBatchRecipeAttachment whose parent type is ProductBatchRecipe.
            get { return GetLazyList(AttachmentListProperty); }
        }

        /// <summary>
        /// This flag is excluded from column mapping in ProductBatchRecipeConfig, so it is not
        /// written to PRO_BATCH_RECIPE with the other properties.
        /// </summary>
        [CYVIVO.ObjectModel.Label("是否新增")]
        public static readonly Property<bool> IsFirstProperty = P<ProductBatchRecipe>.Register(e => e.IsFirst);

        /// <summary>
        /// 取得和设置 是否新增。
        /// </summary>
        public bool IsFirst
        {
            get { return GetProperty(IsFirstProperty); }
            set { SetProperty(IsFirstProperty, value); }
        }

        /// <summary>
        /// Unlike IsFirst, this flag stays in the full property mapping and is saved as a column.
        /// </summary>
        [CYVIVO.ObjectModel.Label("已下发")]
        public static readonly Property<bool> IsDistributeProperty = P<ProductBatchRecipe>.Register(e => e.IsDistribute);

        /// <summary>
        /// 取得和设置 是否已下发。
        /// </summary>
        public bool IsDistribute
        {
            get { return GetProperty(IsDistributeProperty); }
            set { SetProperty(IsDistributeProperty, value); }
        }

        /// <summary>
        /// The spin plate reference uses the same id/entity pairing, targeting ProductSpinPlate.
        /// </summary>
        [CYVIVO.ObjectModel.Label("喷丝板信息")]
        public static readonly IRefIdProperty ProductSpinPlateIdProperty = P<ProductBatchRecipe>.RegisterRefId<double>(e => e.ProductSpinPlateId, ReferenceType.Normal);
        public static readonly RefEntityProperty<ProductSpinPlate> ProductSpinPlateProperty = P<ProductBatchRecipe>.RegisterRef<ProductSpinPlate>(e => e.ProductSpinPlate, ProductSpinPlateIdProperty);

        public double? ProductSpinPlateId
        {
            get { return (double?)GetRefNullableId(ProductSpinPlateIdProperty); }
            set { SetRefNullableId(ProductSpinPlateIdProperty, value); }
        }

        public ProductSpinPlate ProductSpinPlate
        {
            get { return GetRefEntity(ProductSpinPlateProperty); }
            set { SetRefEntity(ProductSpinPlateProperty, value); }

        }

        [CYVIVO.ObjectModel.Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ProductBatchRecipe>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ProductBatchRecipe>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);

        public double? WorkOrderId
        {
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }

        }

        /// <summary>
        /// 是否创建新配方
        /// </summary>
        [CYVIVO.ObjectModel.Label("是否创建新配方")]
        public static readonly Property<bool?> IsCreateNewProperty = P<ProductBatchRecipe>.Register(e => e.IsCreateNew);
        /// <summary>
        /// The flag is bool?, so three states are possible: null means unset, which is distinct
        /// from an explicit false.
        /// </summary>
        public bool? IsCreateNew
        {
            get { return GetProperty(IsCreateNewProperty); }
            set { SetProperty(IsCreateNewProperty, value); }
        }

        /// <summary>
        /// 标准配方变更日期
        /// </summary>
        [CYVIVO.ObjectModel.Label("变更日期")]
        public static readonly Property<DateTime?> ChangeDateProperty = P<ProductBatchRecipe>.Register(e => e.ChangeDate);
        /// <summary>
        /// The date is nullable, and null is a valid stored state.
        /// </summary>
        public DateTime? ChangeDate
        {
            get { return GetProperty(ChangeDateProperty); }
            set { SetProperty(ChangeDateProperty, value); }
        }


        #region 视图属性
        /// <summary>
        /// The view properties below are registered with a path lambda over a reference, so each
        /// value comes from the linked entity. If the reference on the path is not set, there is no
        /// linked value to read.
        /// </summary>
        [CYVIVO.ObjectModel.Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<ProductBatchRecipe>.RegisterView(e => e.MachineNo, p => p.Machine.Code);
        public string MachineNo => GetProperty(MachineNoProperty);

        [CYVIVO.ObjectModel.Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<ProductBatchRecipe>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);
        public string ProductionNoteNo => GetProperty(ProductionNoteNoProperty);

        [CYVIVO.ObjectModel.Label("标准配方编码")]
        public static readonly Property<string> StandardRecipeCodeProperty =
            P<ProductBatchRecipe>.RegisterView(e => e.StandardRecipeCode, p => p.StandardRecipe.Code);
        /// <summary>
        /// This view has a setter, unlike MachineNo and ProductionNoteNo, which are
        /// expression-bodied and read-only. Code that assigns it writes through SetProperty on the
        /// view property.
        /// </summary>
        public string StandardRecipeCode
        {
            get { return GetProperty(StandardRecipeCodeProperty); }
            set { SetProperty(StandardRecipeCodeProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("标准配方名称")]
        public static readonly Property<string> StandardRecipeNameProperty =
            P<ProductBatchRecipe>.RegisterView(e => e.StandardRecipeName, p => p.StandardRecipe.Name);
        public string StandardRecipeName
        {
            get { return GetProperty(StandardRecipeNameProperty); }
            set { SetProperty(StandardRecipeNameProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("标准配方版本")]
        public static readonly Property<int?> StandardRecipeVersionProperty =
            P<ProductBatchRecipe>.RegisterView(e => e.StandardRecipeVersion, p => p.StandardRecipe.Version);
        /// <summary>
        /// The version is int?, so it can be null even when a standard recipe is linked.
        /// </summary>
        public int? StandardRecipeVersion => GetProperty(StandardRecipeVersionProperty);

        [CYVIVO.ObjectModel.Label("标准批重")]
        public static readonly Property<decimal> StandardWeighProperty =
            P<ProductBatchRecipe>.RegisterView(e => e.StandardWeigh, p => p.StandardRecipe.BatchWeight);
        /// <summary>
        /// StandardWeigh is read from StandardRecipe.BatchWeight, while ActualWeigh is held on this
        /// entity. The two can differ for the same batch recipe.
        /// </summary>
        public decimal StandardWeigh
        {
            get { return GetProperty(StandardWeighProperty); }
            set { SetProperty(StandardWeighProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("单位")]
        public static readonly Property<string> UnitNameProperty =
            P<ProductBatchRecipe>.RegisterView(e => e.UnitName, p => p.StandardRecipe.UnitName);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        [CYVIVO.ObjectModel.Label("产品系列")]
        public static readonly Property<string> ProductSeriesProperty = P<ProductBatchRecipe>.RegisterView(e => e.ProductSeries, p => p.StandardRecipe.ProductSeries);
        public string ProductSeries
        {
            get { return GetProperty(ProductSeriesProperty); }
            set { SetProperty(ProductSeriesProperty, value); }
        }

        /// <summary>
        /// This path goes two links deep, StandardRecipe and then ItemGroup, and reads the group's
        /// Name.
        /// </summary>
        [CYVIVO.ObjectModel.Label("产品类别")]
        public static readonly Property<string> ProductTypeProperty =
            P<ProductBatchRecipe>.RegisterView(e => e.ProductType, p => p.StandardRecipe.ItemGroup.Name);
        public string ProductType => GetProperty(ProductTypeProperty);

        [CYVIVO.ObjectModel.Label("颜色")]
        public static readonly Property<string> ColorProperty =
            P<ProductBatchRecipe>.RegisterView(e => e.Color, p => p.StandardRecipe.Color);
        public string Color => GetProperty(ColorProperty);


        /// <summary>
        /// Code and name come from the EquipAccount reference, the entity stored under
        /// ChildEquipId.
        /// </summary>
        [CYVIVO.ObjectModel.Label("设备编码")]
        public static readonly Property<string> ChildEquipCodeProperty = P<ProductBatchRecipe>.RegisterView(e => e.ChildEquipCode, p => p.EquipAccount.Code);
        public string ChildEquipCode => GetProperty(ChildEquipCodeProperty);

        [CYVIVO.ObjectModel.Label("设备名称")]
        public static readonly Property<string> ChildEquipNameProperty = P<ProductBatchRecipe>.RegisterView(e => e.ChildEquipName, p => p.EquipAccount.Name);
        public string ChildEquipName => GetProperty(ChildEquipNameProperty);


        #endregion
    }

    /// <summary>
    /// Supplies the table mapping and the save-time validation for ProductBatchRecipe.
    /// </summary>
    internal class ProductBatchRecipeConfig : EntityConfig<ProductBatchRecipe>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base validations are registered first, and the detail check is added after them.
            base.AddValidations(rules);

            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    // The rule receives the entity as an object, so it is cast back to
                    // ProductBatchRecipe before its details are read.
                    var item = o.CastTo<ProductBatchRecipe>();
                    // Only detail rows whose IsFirst compares equal to true are counted. For
                    // example, rows flagged true, false and true give dtlCount = 2.
                    var dtlCount = item.DetailList.Where(p => p.IsFirst == true).Count();
                    // Zero or one flagged row passes. With dtlCount = 2 from the example above,
                    // the broken description is set, and its message (passed through L10N) states
                    // that saving is not allowed because only one detail may be the priority.
                    if (dtlCount > 1)
                    {
                        e.BrokenDescription = "不允许保存，明细中只允许一个优先！".L10N();
                    }
                }
            });
        }

        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to PRO_BATCH_RECIPE. The following
            // line then takes IsFirst back out, so the exclusion depends on running after the full
            // mapping.
            this.Meta.MapTable("PRO_BATCH_RECIPE").MapAllProperties();
            // IsFirst has no column, so its value on the header is not loaded from or saved to the
            // table.
            this.Meta.Property(ProductBatchRecipe.IsFirstProperty).DontMapColumn();


            Meta.EnablePhantoms();
        }
    }
}
