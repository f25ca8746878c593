/*
 * Configures how LawnShopProdNote is stored. The entity is mapped to PROD_NOTE_ORDER with every
 * property first taken as a column, and the calls that follow refine that mapping. Long text
 * fields inherited from ProductionNote get column lengths of 2000 or 4000. A list of inherited and
 * lawn-specific properties is kept off the table. A set of status, flag and numeric columns gets
 * default values. ConfigMeta is an override, and nothing in this code calls it directly.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.MES.ProductionNotes;

namespace CYVIVO.MES.LawnWorkOrders
{
    /// <summary>
    /// The generic argument ties this configuration to LawnShopProdNote, so Meta here describes
    /// that entity together with the ProductionNote members it inherits.
    /// </summary>
    internal class LawnShopProdNoteConfig : EntityConfig<LawnShopProdNote>
	{
		protected override void ConfigMeta()
		{
            // Every later call in this method adjusts the mapping made here, widening, removing or
            // giving defaults to single columns, so this line has to stay first.
            Meta.MapTable("PROD_NOTE_ORDER").MapAllProperties();

            #region 通知单基本属性
            // Text fields listed from here on get 2000-character columns. The remark, requirement,
            // process-remark and batch fields below get 4000.
            Meta.Property(ProductionNote.AuxiliaryMaterialProperty).ColumnMeta.HasLength(2000);//辅料信息
            Meta.Property(ProductionNote.ContractNoProperty).ColumnMeta.HasLength(2000);//合同号
            Meta.Property(ProductionNote.OverProductionNoProperty).ColumnMeta.HasLength(2000);//子单号
            Meta.Property(ProductionNote.CustShortNameProperty).ColumnMeta.HasLength(2000);//顾客代码
            Meta.Property(ProductionNote.WeavingTypeNotMapProperty).ColumnMeta.HasLength(2000);//编织方式介绍
            Meta.Property(ProductionNote.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ProductionNote.SpecialRequirementProperty).ColumnMeta.HasLength(4000);//特殊要求
            Meta.Property(ProductionNote.TuftingRemarkProperty).ColumnMeta.HasLength(4000);//植工序备注
            Meta.Property(ProductionNote.AdhesiveRemarkProperty).ColumnMeta.HasLength(4000);//施胶工序备注
            Meta.Property(ProductionNote.PlanRemarkProperty).ColumnMeta.HasLength(4000);//计划备注
            Meta.Property(ProductionNote.StraightProdBatchProperty).ColumnMeta.HasLength(4000);//直向批次
            Meta.Property(ProductionNote.CurveProdBatchProperty).ColumnMeta.HasLength(4000);//横向批次

            #endregion
            // DontMapColumn keeps a property on the entity but out of PROD_NOTE_ORDER, so values
            // set on it are not saved and come back at their default when a note is reloaded. This
            // list covers all six properties LawnShopProdNote adds, interleaved with several
            // inherited ProductionNote properties.
            Meta.Property(LawnShopProdNote.WorkOrderNosDontMapProperty).DontMapColumn();
            Meta.Property(LawnShopProdNote.ProductTypeDontMapProperty).DontMapColumn();
            Meta.Property(LawnShopProdNote.StitchRateDontMapProperty).DontMapColumn();
            Meta.Property(LawnShopProdNote.ProdWidthDontMapProperty).DontMapColumn();
            Meta.Property(ProductionNote.WorkOrderNoProperty).DontMapColumn();
            Meta.Property(ProductionNote.SilkModelProperty).DontMapColumn();//丝用量
            Meta.Property(ProductionNote.WireMachineNameProperty).DontMapColumn();//拉丝机台
            Meta.Property(LawnShopProdNote.BackAdheWayDontMapProperty).DontMapColumn();//背胶方式
            Meta.Property(ProductionNote.ColorProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductCodeProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductNameProperty).DontMapColumn();
            Meta.Property(ProductionNote.ProductModelProperty).DontMapColumn();
            Meta.Property(ProductionNote.ScrapSilkCodeProperty).DontMapColumn();
            // The inherited properties excluded here, such as the release machine, the super
            // finish and NG quantities, and the current machine and unproduced quantity below, are
            // handled the same way: present on the object, absent from the table.
            Meta.Property(ProductionNote.ReleaseMachineDontMapProperty).DontMapColumn();
            Meta.Property(ProductionNote.SuperFinishQtyProperty).DontMapColumn();
            Meta.Property(ProductionNote.SuperNgQtyProperty).DontMapColumn();
            
            Meta.Property(ProductionNote.CurrMachineDontMapIdProperty).DontMapColumn();
            Meta.Property(ProductionNote.NoteUnproducedQtyProperty).DontMapColumn();
            Meta.Property(LawnShopProdNote.WeavingTypesDontMapProperty).DontMapColumn();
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


            // Column defaults give a new row the Normal production type. The flat batch, curve
            // batch and lawn technical confirmations start as UnConfirm, cut type starts as UnCut,
            // and the sample and mesh flags start as No. IsTop, pattern grass and inventory start
            // false. Sort index, size, area, printed counts and chip numbers start at zero.
            Meta.Property(ProductionNote.ProductionTypeProperty).ColumnMeta.DefaultValue = ProductionType.Normal;
            Meta.Property(ProductionNote.FlatBatchConfirmProperty).ColumnMeta.DefaultValue =ConfirmState.UnConfirm;
            Meta.Property(ProductionNote.CurveBatchConfirmProperty).ColumnMeta.DefaultValue =ConfirmState.UnConfirm;
            Meta.Property(ProductionNote.LawnTechConfirmProperty).ColumnMeta.DefaultValue = ConfirmState.UnConfirm;
            Meta.Property(ProductionNote.SortIndexProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.IsTopProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(ProductionNote.VolumeLongProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.WidthProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.AreaProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.BoxPrintedQtyProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.VolumePrintedQtyProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.CutTypeProperty).ColumnMeta.DefaultValue = CutType.UnCut;
            Meta.Property(ProductionNote.IsSampleOrderNewProperty).ColumnMeta.DefaultValue = YesNo.No;
            Meta.Property(ProductionNote.IsPatternGrassProperty).ColumnMeta.DefaultValue =false;
            Meta.Property(ProductionNote.SinglePieceAreaProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.ChipNumbersProperty).ColumnMeta.DefaultValue = 0;
            Meta.Property(ProductionNote.IsInventoryProperty).ColumnMeta.DefaultValue = false;
            Meta.Property(ProductionNote.IsMeshProperty).ColumnMeta.DefaultValue = YesNo.No;
            // Called last, after all column lengths, exclusions and defaults are set.
            Meta.EnablePhantoms();
        }
	}

}
