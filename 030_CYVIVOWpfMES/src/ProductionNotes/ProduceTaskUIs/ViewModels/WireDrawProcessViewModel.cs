/*
 * View model for the wire-drawing process screen of one selected work-order production note. The
 * constructor hands the note to Init, then sets the form type and the title layout.
 * InitProdNotePropertys builds a name/value list for display. It draws on the production note and
 * the work order, on the first-inspection result, standard weight range and unproduced quantity
 * fetched from controllers, and on an extra list holding product name and remark.
 * InitProductSpinPlates loads the note's spin plates and stamps each with the colour of the work
 * order's product before adding it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Newtonsoft.Json;
using CYVIVO.Barcodes;
using CYVIVO.Common;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Packages;
using CYVIVO.PQC.FirstInspBills;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
    [Serializable]
    [RootEntity]
    public class WireDrawProcessViewModel : BaseProcessViewModel
    {
        #region construct

        public WireDrawProcessViewModel(SilkWOProdNote selectData)
        {
            Init(selectData);
            // These are assigned after Init, so any values Init gives these members are
            // overwritten.
            UserCtlType = typeof(WireDrawProcessForm);
            IsTitleTopVisible = false;
            IsTitleLeftVisible = true;
        }

        #endregion construct

        #region init

        /// <summary>
        /// 生产通知单信息显示内容
        /// </summary>
        public override void InitProdNotePropertys()
        {
            // The result is nullable; without a value the first-inspection row shows "未检验".
            var firstInspResult = AppRuntime.Service.Resolve<FirstInspBillController>().GetFirstInspBillResult(SilkWOProdNote.ProductionNoteId);
            // The standard weight range is fetched by production note id and displayed as
            // returned.
            var silkWeightRange = AppRuntime.Service.Resolve<ProductionNoteController>().GetSilkWeightRange(SilkWOProdNote.ProductionNoteId);
            // A new collection is made on each call, so calling again replaces the rows instead of
            // adding to them.
            ProdNotePropertys = new ObservableCollection<ProdNoteProperty>();
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "通知单号:",
                InfoValue = SilkWOProdNote.ProductionNote.No
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "合同号:",
                InfoValue = SilkWOProdNote.ProductionNote.ContractNo
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "机台号:",
                InfoValue = SilkWOProdNote.ProductionNote.MachineCode
            });
            // The "0.##" format keeps at most two decimals and drops trailing zeros; for example
            // 12.50 shows as "12.5" and 3 shows as "3".
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "数量:",
                InfoValue = SilkWOProdNote.ProductionNote.Qty.ToString("0.##")
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "客户简称:",
                InfoValue = SilkWOProdNote.ProductionNote.CustShortName
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "工单号:",
                InfoValue = SilkWOProdNote.WorkOrder.No
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "产品批次:",
                InfoValue = SilkWOProdNote.ProductionNote.ProductBatch
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "色母号:",
                InfoValue = SilkWOProdNote.ProductionNote.ColorMasterBatch
            });
            // 增加样品订单
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "样品订单:",
                InfoValue = SilkWOProdNote.ProductionNote.IsSampleOrderNew == YesNo.Yes ? "是" : "否"
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "是否涂油:",
                InfoValue = SilkWOProdNote.ProductionNote.IsOiling.ToLabel()
            });
            // A null SilkWeight shows "0"; otherwise the same format applies, so 1800.456 shows as
            // "1800.46".
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "克重（DTEX）:",
                InfoValue = SilkWOProdNote.ProductionNote.SilkWeight == null ? "0" : SilkWOProdNote.ProductionNote.SilkWeight?.ToString("0.##")
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "内控范围:",
                InfoValue = SilkWOProdNote.ProductionNote.WeightRange
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "标准克重范围:",
                InfoValue = silkWeightRange
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "根/股:",
                InfoValue = SilkWOProdNote.ProductionNote.Strand
            });
            // The transaction is fetched first and then passed together with the note to compute
            // the unproduced quantity, which is shown as returned.
            var transaction = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetTransaction();
            var unproducedQty = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetUnproducedQty(SilkWOProdNote, transaction);
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "待产量:",
                InfoValue = unproducedQty
            });
            // Formatted like Qty, with at most two decimals.
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "加强控水订单量:",
                InfoValue = SilkWOProdNote.ProductionNote.WaterControlQty.ToString("0.##")
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "合同评审:",
                InfoValue = SilkWOProdNote.ProductionNote.ContractReview.ToLabel()
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "配色要求:",
                InfoValue = SilkWOProdNote.ProductionNote.ColorRequire.ToLabel()
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "首检结果:",
                InfoValue = firstInspResult.HasValue ? firstInspResult.Value.ToLabel() : "未检验"
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "配色批次:",
                InfoValue = SilkWOProdNote.ProductionNote.ColorBatch
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "通知单状态:",
                InfoValue = SilkWOProdNote.ProductionNote.State.ToLabel()
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "色母附加值:",
                InfoValue = SilkWOProdNote.ProductionNote.ColorMasterExt
            });
            // 新增外卖草丝
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "外卖草丝:",
                InfoValue = SilkWOProdNote.ProductionNote.IsSaleOutGrass?.ToLabel()
            });
            // 新增调拨工厂
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "调拨工厂:",
                InfoValue = SilkWOProdNote.ProductionNote.AllocateFactory?.Name
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "编织方式:",
                InfoValue = SilkWOProdNote.ProductionNote.WeavingTypeNotMap
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "色母号变更:",
                InfoValue = SilkWOProdNote.ProductionNote.ColorMotherChanged
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "换产备注:",
                InfoValue = SilkWOProdNote.ProductionNote.WireTreatRemark
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "外卖草丝卷径:",
                InfoValue = SilkWOProdNote.ProductionNote.SoGrassDiameter
            });
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "外卖团重:",
                InfoValue = SilkWOProdNote.ProductionNote.SoGrassGroupWeight
            });
            // The stored OnlineChannel value is read as a nullable MoldStrainer so that enum's
            // label is shown.
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "模头滤网:",
                InfoValue = ((MoldStrainer?)SilkWOProdNote.ProductionNote.OnlineChannel).ToLabel()
            });
            // MeshCount is cast to its nullable enum before its label is taken.
            ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "走网目数:",
                InfoValue = ((MeshCount?)SilkWOProdNote.ProductionNote.MeshCount).ToLabel()
            });

            // The extra-info area is turned on, and its list is rebuilt on every call, just like
            // the main list.
            IsExtraVisible = true;
            ExtraInfos = new ObservableCollection<ProdNoteProperty>();
            // Because of the as-cast, the product name is null when the work order is not a
            // CYVIVO.MES.WorkOrders.WorkOrder.
            ExtraInfos.Add(new ProdNoteProperty
            {
                InfoName = "产品名称:",
                InfoValue = (SilkWOProdNote.WorkOrder as CYVIVO.MES.WorkOrders.WorkOrder)?.Product.Name
            });
            ExtraInfos.Add(new ProdNoteProperty
            {
                InfoName = "备注:",
                InfoValue = SilkWOProdNote.ProductionNote.Remark
            });
        }
        /// <summary>
        /// 产品纺板信息数据
        /// </summary>
        public override void InitProductSpinPlates()
        {
            // The collection is recreated before loading, so earlier plates are discarded.
            ProductSpinPlates = new ObservableCollection<ProductSpinPlate>();
            var productSpinPlates = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetProductSpinPlates(SilkWOProdNote.ProductionNoteId);
            productSpinPlates.ForEach(p =>
            {
                // Each plate's production note colour is overwritten with the work order product's
                // colour before the plate is added.
                p.ProductionNote.Color = ((CYVIVO.MES.WorkOrders.WorkOrder)SilkWOProdNote.WorkOrder).Product.Color;
                ProductSpinPlates.Add(p);
            });
        }

        #endregion init
    }
}
