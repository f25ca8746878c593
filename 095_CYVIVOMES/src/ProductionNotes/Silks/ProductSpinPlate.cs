/*
 * Defines a spin-plate child row of a production note, stored in table PROD_SPIN_PLATE. Each link
 * to another record is exposed twice: as a raw id property and as an entity property registered on
 * that same id, so both read the same link. Read-only view properties pull codes, names, the
 * parent id and the note state through those links. The nested config class maps every property to
 * a column except ItemName. It also adds one rule, run on add and update, that requires a colour
 * and, for notes whose IsMesh is No, a spin-plate code.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Silks
{
    /// <summary>
    /// 喷丝板信息
    /// </summary>
    [Label("喷丝板信息")]
    [ChildEntity]
    [Serializable]
    public class ProductSpinPlate : DataEntity
    {
        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProductSpinPlate>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Parent);
        /// <summary>
        /// Parent link to the owning production note, registered as ReferenceType.Parent. Unlike
        /// the other links it is a non-nullable double, so the stored id is cast straight to
        /// double.
        /// </summary>
        public double ProductionNoteId
        {
            get { return (double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// Registered on ProductionNoteIdProperty, so this entity and ProductionNoteId describe one
        /// link. The validation rule reads this entity first and falls back to the id when it is
        /// null.
        /// </summary>
        [Label("生产通知单")]
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ProductSpinPlate>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value); }
        }

        /// <summary>
        /// 模头
        /// </summary>
        [Label("模头")]
        public static readonly IRefIdProperty DieHeadIdProperty = P<ProductSpinPlate>.RegisterRefId<double>(e => e.DieHeadId, ReferenceType.Normal);
        /// <summary>
        /// Optional link to an equipment account. The id is registered as double but read and
        /// written through the nullable accessors, so null means no die head is set.
        /// </summary>
        public double? DieHeadId
        {
            get { return (double?)GetRefNullableId(DieHeadIdProperty); }
            set { SetRefNullableId(DieHeadIdProperty, value); }
        }
        /// <summary>
        /// Entity side of DieHeadId; DieHeadCode, DieHeadName and DieHeadParentId read through this
        /// link.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Equipments.EquipAccounts.EquipAccount> DieHeadProperty = P<ProductSpinPlate>.RegisterRef(e => e.DieHead, DieHeadIdProperty);
        public CYVIVO.Equipments.EquipAccounts.EquipAccount DieHead
        {
            get { return GetRefEntity(DieHeadProperty); }
            set { SetRefEntity(DieHeadProperty, value); }
        }

        /// <summary>
        /// 喷丝板编码
        /// </summary>
        [Label("喷丝板编码")]
        public static readonly IRefIdProperty FixtureEncodeIdProperty = P<ProductSpinPlate>.RegisterRefId<double>(e => e.FixtureEncodeId, ReferenceType.Normal);
        /// <summary>
        /// Optional spin-plate code. The validation rule treats null or any value of 0 or less as
        /// missing.
        /// </summary>
        public double? FixtureEncodeId
        {
            get { return (double?)GetRefNullableId(FixtureEncodeIdProperty); }
            set { SetRefNullableId(FixtureEncodeIdProperty, value); }
        }
        /// <summary>
        /// FixtureEncodeProperty, CutToolFixEncodeProperty and RollerFixEncodeProperty all point to
        /// FixtureEncode. Each is tied to its own id property, so the three links stay independent.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Fixtures.Models.FixtureEncode> FixtureEncodeProperty = P<ProductSpinPlate>.RegisterRef(e => e.FixtureEncode, FixtureEncodeIdProperty);
        public CYVIVO.Fixtures.Models.FixtureEncode FixtureEncode
        {
            get { return GetRefEntity(FixtureEncodeProperty); }
            set { SetRefEntity(FixtureEncodeProperty, value); }
        }

        /// <summary>
        /// 刀具编码
        /// </summary>
        [Label("刀具编码")]
        public static readonly IRefIdProperty CutToolFixEncodeIdProperty = P<ProductSpinPlate>.RegisterRefId<double>(e => e.CutToolFixEncodeId, ReferenceType.Normal);
        public double? CutToolFixEncodeId
        {
            get { return (double?)GetRefNullableId(CutToolFixEncodeIdProperty); }
            set { SetRefNullableId(CutToolFixEncodeIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Fixtures.Models.FixtureEncode> CutToolFixEncodeProperty = P<ProductSpinPlate>.RegisterRef(e => e.CutToolFixEncode, CutToolFixEncodeIdProperty);
        public CYVIVO.Fixtures.Models.FixtureEncode CutToolFixEncode
        {
            get { return GetRefEntity(CutToolFixEncodeProperty); }
            set { SetRefEntity(CutToolFixEncodeProperty, value); }
        }

        /// <summary>
        /// 针辊编码
        /// </summary>
        [Label("针辊编码")]
        public static readonly IRefIdProperty RollerFixEncodeIdProperty = P<ProductSpinPlate>.RegisterRefId<double>(e => e.RollerFixEncodeId, ReferenceType.Normal);
        public double? RollerFixEncodeId
        {
            get { return (double?)GetRefNullableId(RollerFixEncodeIdProperty); }
            set { SetRefNullableId(RollerFixEncodeIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Fixtures.Models.FixtureEncode> RollerFixEncodeProperty = P<ProductSpinPlate>.RegisterRef(e => e.RollerFixEncode, RollerFixEncodeIdProperty);
        public CYVIVO.Fixtures.Models.FixtureEncode RollerFixEncode
        {
            get { return GetRefEntity(RollerFixEncodeProperty); }
            set { SetRefEntity(RollerFixEncodeProperty, value); }
        }

        /// <summary>
        /// 草丝系列
        /// </summary>
        [Label("草丝系列")]
        public static readonly Property<string> GrassSeriesProperty = P<ProductSpinPlate>.Register(e => e.GrassSeries);
        public string GrassSeries
        {
            get { return GetProperty(GrassSeriesProperty); }
            set { SetProperty(GrassSeriesProperty, value); }
        }

        /// <summary>
        /// 克重
        /// </summary>
        [Label("克重")]
        public static readonly Property<string> WeightTextProperty = P<ProductSpinPlate>.Register(e => e.WeightText);
        public string WeightText
        {
            get { return GetProperty(WeightTextProperty); }
            set { SetProperty(WeightTextProperty, value); }
        }

        /// <summary>
        /// 根数值
        /// </summary>
        [Label("根数值")]
        public static readonly Property<decimal> RootQtyProperty = P<ProductSpinPlate>.Register(e => e.RootQty);
        /// <summary>
        /// Non-nullable decimal, so an unset value reads as 0 rather than null.
        /// </summary>
        public decimal RootQty
        {
            get { return GetProperty(RootQtyProperty); }
            set { SetProperty(RootQtyProperty, value); }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<ProductSpinPlate>.Register(e => e.Color);
        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// 回料类型
        /// </summary>
        [Label("回料类型")]
        public static readonly Property<BackItemType> BackItemTypeProperty = P<ProductSpinPlate>.Register(e => e.BackItemType);
        public BackItemType BackItemType
        {
            get { return GetProperty(BackItemTypeProperty); }
            set { SetProperty(BackItemTypeProperty, value); }
        }

        /// <summary>
        /// 回料比例
        /// </summary>
        [Label("回料比例")]
        public static readonly Property<decimal?> BackItemRateProperty = P<ProductSpinPlate>.Register(e => e.BackItemRate);
        /// <summary>
        /// Nullable, unlike RootQty, so an unset rate reads as null rather than 0.
        /// </summary>
        public decimal? BackItemRate
        {
            get { return GetProperty(BackItemRateProperty); }
            set { SetProperty(BackItemRateProperty, value); }
        }

        /// <summary>
        /// 回料料号
        /// </summary>
        [Label("回料料号")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProductSpinPlate>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Declared double? like the other optional links, but it goes through GetRefId/SetRefId
        /// rather than the nullable accessors, and the result is cast to double?.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<ProductSpinPlate>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 回料名称
        /// </summary>
        [Label("回料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductSpinPlate>.Register(e => e.ItemName);
        /// <summary>
        /// ConfigMeta excludes this property with DontMapColumn. The table mapping therefore
        /// neither saves nor loads it, and any value lives only on the object in memory.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<SpinPlateState> SpinPlateStateProperty = P<ProductSpinPlate>.Register(e => e.SpinPlateState);
        public SpinPlateState SpinPlateState
        {
            get { return GetProperty(SpinPlateStateProperty); }
            set { SetProperty(SpinPlateStateProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ProductSpinPlate>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 是否变更
        /// </summary>
        [Label("是否变更")]
        public static readonly Property<bool> IsChangedProperty = P<ProductSpinPlate>.Register(e => e.IsChanged);
        public bool IsChanged
        {
            get { return GetProperty(IsChangedProperty); }
            set { SetProperty(IsChangedProperty, value); }
        }

        /// <summary>
        /// 标准配方
        /// </summary>
        [Label("标准配方")]
        public static readonly IRefIdProperty StandardRecipeIdProperty = P<ProductSpinPlate>.RegisterRefId<double>(e => e.StandardRecipeId, ReferenceType.Normal);
        /// <summary>
        /// Optional link to a standard recipe, read and written through the nullable accessors, so
        /// null means none is chosen.
        /// </summary>
        public double? StandardRecipeId
        {
            get { return (double?)GetRefNullableId(StandardRecipeIdProperty); }
            set { SetRefNullableId(StandardRecipeIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.MES.StandardRecipes.StandardRecipe> StandardRecipeProperty = P<ProductSpinPlate>.RegisterRef(e => e.StandardRecipe, StandardRecipeIdProperty);
        public CYVIVO.MES.StandardRecipes.StandardRecipe StandardRecipe
        {
            get { return GetRefEntity(StandardRecipeProperty); }
            set { SetRefEntity(StandardRecipeProperty, value); }
        }

        /// <summary>
        /// 回料色母号
        /// </summary>
        [Label("回料色母号")]
        public static readonly Property<string> BackColorMotherProperty = P<ProductSpinPlate>.Register(e => e.BackColorMother);
        public string BackColorMother
        {
            get { return GetProperty(BackColorMotherProperty); }
            set { SetProperty(BackColorMotherProperty, value); }
        }

        /// <summary>
        /// 变更日期
        /// </summary>
        [Label("变更日期")]
        public static readonly Property<DateTime?> ChangeDateProperty = P<ProductSpinPlate>.Register(e => e.ChangeDate);
        public DateTime? ChangeDate
        {
            get { return GetProperty(ChangeDateProperty); }
            set { SetProperty(ChangeDateProperty, value); }
        }

        /// <summary>
        /// View property with no setter: its value comes from the DieHead.Code path, not from a
        /// column of this table.
        /// </summary>
        [Label("模头编码")]
        public static readonly Property<string> DieHeadCodeProperty = P<ProductSpinPlate>.RegisterView(e => e.DieHeadCode, p => p.DieHead.Code);
        public string DieHeadCode
        {
            get { return GetProperty(DieHeadCodeProperty); }
        }

        [Label("模头名称")]
        public static readonly Property<string> DieHeadNameProperty = P<ProductSpinPlate>.RegisterView(e => e.DieHeadName, p => p.DieHead.Name);
        public string DieHeadName
        {
            get { return GetProperty(DieHeadNameProperty); }
        }

        /// <summary>
        /// Read-only copy of the parent note's State, taken through the ProductionNote link, so the
        /// row can show its note's status without loading the note by hand.
        /// </summary>
        [Label("通知单状态")]
        public static readonly Property<CYVIVO.MES.ProductionNotes.Enum.ProdNoteState> ProductionNoteStateProperty = P<ProductSpinPlate>.RegisterView(e => e.ProductionNoteState, p => p.ProductionNote.State);
        public CYVIVO.MES.ProductionNotes.Enum.ProdNoteState ProductionNoteState
        {
            get { return GetProperty(ProductionNoteStateProperty); }
        }

        /// <summary>
        /// View of FixtureEncode.Code. It shares its label with FixtureEncodeIdProperty but holds
        /// the code text rather than the id.
        /// </summary>
        [Label("喷丝板编码")]
        public static readonly Property<string> FixtureEncodeCodeProperty = P<ProductSpinPlate>.RegisterView(e => e.FixtureEncodeCode, p => p.FixtureEncode.Code);
        public string FixtureEncodeCode
        {
            get { return GetProperty(FixtureEncodeCodeProperty); }
        }

        [Label("刀具编码")]
        public static readonly Property<string> CutToolFixEncodeCodeProperty = P<ProductSpinPlate>.RegisterView(e => e.CutToolFixEncodeCode, p => p.CutToolFixEncode.Code);
        public string CutToolFixEncodeCode
        {
            get { return GetProperty(CutToolFixEncodeCodeProperty); }
        }

        [Label("针辊编码")]
        public static readonly Property<string> RollerFixEncodeCodeProperty = P<ProductSpinPlate>.RegisterView(e => e.RollerFixEncodeCode, p => p.RollerFixEncode.Code);
        public string RollerFixEncodeCode
        {
            get { return GetProperty(RollerFixEncodeCodeProperty); }
        }

        /// <summary>
        /// Takes TreePId from the linked die head. It is nullable because DieHeadId itself may be
        /// null.
        /// </summary>
        [Label("模头父ID")]
        public static readonly Property<double?> DieHeadParentIdProperty = P<ProductSpinPlate>.RegisterView(e => e.DieHeadParentId, p => p.DieHead.TreePId);
        public double? DieHeadParentId
        {
            get { return GetProperty(DieHeadParentIdProperty); }
        }
    }

    /// <summary>
    /// Framework configuration for ProductSpinPlate: it holds the validation rule and the table
    /// mapping.
    /// </summary>
    internal class ProductSpinPlateConfig : EntityConfig<ProductSpinPlate>
    {
        /// <summary>
        /// The base rules are added before the custom rule, so both apply to the entity.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // A single handler that checks two things. Each check writes the same
            // BrokenDescription, so when both fail, the later spin-plate message replaces the
            // colour message.
            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    var entity = o.CastTo<ProductSpinPlate>();
                    // IsNullOrEmpty means an empty string fails just as null does.
                    if (entity.Color.IsNullOrEmpty())
                        e.BrokenDescription = "喷丝板、颜色不能为空".L10N();
                    // A spin-plate code is needed only when it is missing; for example
                    // FixtureEncodeId = 0 and FixtureEncodeId = null both enter this block.
                    if (entity.FixtureEncodeId == null || entity.FixtureEncodeId <= 0)
                    {
                        // The else branch runs whenever the loaded note is null or its IsMesh is
                        // not No. For example, with ProductionNote null and ProductionNoteId = 15,
                        // the rule goes on to fetch note 15 by id.
                        if (entity.ProductionNote != null && entity.ProductionNote.IsMesh == YesNo.No)
                            e.BrokenDescription = "喷丝板ID不能为空".L10N();
                        else if (entity.ProductionNoteId > 0)
                        {
                            // Resolves ProductionNoteController from the runtime service container
                            // and loads the note by its id. A null result adds no error.
                            var productNote = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductionNoteByNoteId(entity.ProductionNoteId);
                            if (productNote != null && productNote.IsMesh == YesNo.No)
                                e.BrokenDescription = "喷丝板ID不能为空".L10N();
                        }
                    }
                },
            }, new RuleMeta
            {
                Scope = EntityStatusScopes.Add | EntityStatusScopes.Update,
            });
        }
        /// <summary>
        /// Table mapping: every registered property becomes a column, then ItemName is taken back
        /// out, and phantoms are enabled for this entity.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("PROD_SPIN_PLATE").MapAllProperties();
            Meta.Property(ProductSpinPlate.ItemNameProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
