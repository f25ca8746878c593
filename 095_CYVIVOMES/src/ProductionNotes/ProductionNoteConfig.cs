/*
 * Configures how production notes are validated and stored. AddValidations keeps the inherited
 * rules and adds a uniqueness rule over four properties, with a localized message naming the
 * clashing note. ConfigMeta maps the entity to the PROD_NOTE_ORDER table, widens chosen text
 * columns, keeps a group of properties out of the table, and sets column default values. Every
 * per-property setting comes after the mapping call, so each one adjusts a column that mapping has
 * already declared.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.MetaModel;
using CYVIVO.Resources;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// 通知单数据配置。
    /// </summary>
    internal class ProductionNoteConfig : EntityConfig<ProductionNote>
	{
        /// <summary>
        /// 配置实体的验证规则。
        /// </summary>
        /// <param name="rules">指定的验证规则声明配置器。</param>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base rules are registered first, so the duplicate check adds to them rather than
            // replacing them.
            base.AddValidations(rules);
            // A note counts as a duplicate only when all four values match together. For example,
            // two notes numbered A01 on the same process and machine may coexist if their note
            // types differ.
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { ProductionNote.NoProperty, ProductionNote.NoteTypeProperty, ProductionNote.ProcessIdProperty, ProductionNote.MachineIdProperty },
                MessageBuilder = e =>
                {
                    // The rule passes the offending entity as a general object, so it is cast back
                    // before its fields are read.
                    var productionNote = e as ProductionNote;
                    // The placeholders are filled in order: process name, machine code, the note
                    // type's display label, then the note number. Building the text reads the
                    // Process and Machine references as well as the scalar fields.
                    return "[{0}]工序[{1}]机台号的[{2}]通知单[{3}]已存在。".L10nFormat(productionNote.Process.Name, productionNote.Machine.Code, productionNote.NoteType.ToLabel(), productionNote.No);
                }
            });
        }

        /// <summary>
        /// 配置实体的元对象。
        /// </summary>
        protected override void ConfigMeta()
        {
            // Every property gets a column here. The lines after this one narrow that result, so
            // moving them above this call would leave nothing for them to adjust.
            Meta.MapTable("PROD_NOTE_ORDER").MapAllProperties();
            // Free-text and joined-list fields get 2000-character columns, so longer values have
            // room in the table.
            Meta.Property(ProductionNote.AuxiliaryMaterialProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ProductionNote.ContractNoProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ProductionNote.OverProductionNoProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ProductionNote.CustShortNameProperty).ColumnMeta.HasLength(2000);
            Meta.Property(ProductionNote.WeavingTypeNotMapProperty).ColumnMeta.HasLength(2000);
            // Remark, requirement and production-batch text gets 4000-character columns, twice the
            // width used above.
            Meta.Property(ProductionNote.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.SpecialRequirementProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.TuftingRemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.AdhesiveRemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.PlanRemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.StraightProdBatchProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.CurveProdBatchProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.JoinWidthsProperty).ColumnMeta.HasLength(2000);
            #region 不维护到数据库中字段
            // These properties stay on the entity but get no column, so their values are not
            // stored in or read from PROD_NOTE_ORDER by this mapping.
            Meta.Property(ProductionNote.WorkOrderNoProperty).DontMapColumn();
            Meta.Property(ProductionNote.SilkModelProperty).DontMapColumn();
            Meta.Property(ProductionNote.WireMachineNameProperty).DontMapColumn();
            Meta.Property(ProductionNote.ColorProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductCodeProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductNameProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductModelProperty).DontMapColumn();
            Meta.Property(ProductionNote.ScrapSilkCodeProperty).DontMapColumn();
            Meta.Property(ProductionNote.ReleaseMachineDontMapProperty).DontMapColumn();
            Meta.Property(ProductionNote.SuperFinishQtyProperty).DontMapColumn();
            Meta.Property(ProductionNote.SuperNgQtyProperty).DontMapColumn();
            Meta.Property(ProductionNote.CurrMachineDontMapIdProperty).DontMapColumn();
            Meta.Property(ProductionNote.NoteUnproducedQtyProperty).DontMapColumn();
            Meta.Property(ProductionNote.WaterControlRemarkProperty).DontMapColumn();
            Meta.Property(ProductionNote.TuftingMachineProperty).DontMapColumn();
            Meta.Property(ProductionNote.FacCreateProperty).DontMapColumn();
            Meta.Property(ProductionNote.SelectWorkGroupProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductNameHeadProperty).DontMapColumn();
            Meta.Property(ProductionNote.SilkWeightRangeProperty).DontMapColumn();
            Meta.Property(ProductionNote.StraightColorBatchProperty).DontMapColumn();
            Meta.Property(ProductionNote.CurveColorBatchProperty).DontMapColumn();
            Meta.Property(ProductionNote.CusSpecialRequireProperty).DontMapColumn();
            Meta.Property(ProductionNote.SpinPlateTimeProperty).DontMapColumn();
            Meta.Property(ProductionNote.SpinPlateOverProperty).DontMapColumn();
            #endregion
            // Enum defaults start a note as a normal production type with all three confirmation
            // states unconfirmed.
            Meta.Property(ProductionNote.ProductionTypeProperty).ColumnMeta.DefaultValue = ProductionType.Normal;
            Meta.Property(ProductionNote.FlatBatchConfirmProperty).ColumnMeta.DefaultValue = ConfirmState.NotConfirmed;
            Meta.Property(ProductionNote.CurveBatchConfirmProperty).ColumnMeta.DefaultValue = ConfirmState.NotConfirmed;
            Meta.Property(ProductionNote.LawnTechConfirmProperty).ColumnMeta.DefaultValue = ConfirmState.NotConfirmed;
            // Ordering, printed counts and dimension fields default to zero, and the IsTop flag
            // defaults to false.
            Meta.Property(ProductionNote.SortIndexProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.IsTopProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(ProductionNote.VolumeLongProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.WidthProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.AreaProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.BoxPrintedQtyProperty).ColumnMeta.DefaultValue = 0; 
            Meta.Property(ProductionNote.VolumePrintedQtyProperty).ColumnMeta.DefaultValue = 0;
            // New notes default to selective cut.
            Meta.Property(ProductionNote.CutTypeProperty).ColumnMeta.DefaultValue = CutType.SelectiveCut;
            // IsSampleOrderNew and IsMesh use the YesNo enum and default to Yes, while
            // IsPatternGrass and IsInventory are booleans that default to false.
            Meta.Property(ProductionNote.IsSampleOrderNewProperty).ColumnMeta.DefaultValue = YesNo.Yes;
            Meta.Property(ProductionNote.IsPatternGrassProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(ProductionNote.SinglePieceAreaProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.ChipNumbersProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.IsInventoryProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(ProductionNote.IsMeshProperty).ColumnMeta.DefaultValue = YesNo.Yes;
            Meta.EnablePhantoms();
        }
    }
}
