/*
 * Builds the header shown for one silk work order production note in a process form, turning the
 * note, its work order and several controller lookups into label/value rows. The constructor hands
 * the selected note to Init, then fixes the form type and title layout. InitProdNotePropertys
 * fills ProdNotePropertys and ExtraInfos, and InitProductSpinPlates fills ProductSpinPlates. The
 * rows depend on the note's process name: a shared block comes first, then extra rows for
 * MeshWeaving or PostClip. Each rebuild replaces the collections with new instances rather than
 * clearing them.
 */
using System;
using System.Collections.ObjectModel;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.PQC.FirstInspBills;
using CYVIVO.Services;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
	/// <summary>
	/// View model for the curved-silk process form; it declares no fields, and every member it
	/// assigns is declared outside this file.
	/// </summary>
	[RootEntity]
	[Serializable]
	public class CurvedSilkProcessViewModel : BaseProcessViewModel
	{
        /// <summary>
        /// selectData goes through Init first, so the three assignments after it win over any value
        /// Init may give the same members.
        /// </summary>
        public CurvedSilkProcessViewModel(SilkWOProdNote selectData)
		{
            this.Init(selectData);
			this.UserCtlType = typeof(CurvedSilkProcessForm);
			// The title sits on the left here, while the other process view models in this folder
			// show it on top.
			this.IsTitleTopVisible = false;
			this.IsTitleLeftVisible = true;
		}

		/// <summary>
		/// Rebuilds every row on each call, and runs controller lookups for the first-inspection
		/// result, the standard weight range and the pending quantity.
		/// </summary>
		public override void InitProdNotePropertys()
		{
			// The process name picks which extra row groups are appended; any name other than
			// PostClip or MeshWeaving gets only the shared rows and the pending-quantity row.
			ProcessNameEnum name = this.SilkWOProdNote.ProductionNote.Process.PrimaryName;

            // Fetched for every process but read only in the MeshWeaving and PostClip branches;
            // HasValue false means no result exists, and the row then shows fixed text instead of
            // a label.
            var firstResult = AppRuntime.Service.Resolve<FirstInspBillController>().GetFirstInspBillResult(this.SilkWOProdNote.ProductionNoteId);

            // The standard range comes from the controller by note id, separate from the note's
            // own WeightRange, which fills the internal control range row.
            string silkRante = AppRuntime.Service.Resolve<ProductionNoteController>().GetSilkWeightRange(this.SilkWOProdNote.ProductionNoteId);
			this.ProdNotePropertys = new ObservableCollection<ProdNoteProperty>();
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "通知单号:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.No
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "合同号:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.ContractNo
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "机台号:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.Machine.Code
			});
			// "0.##" keeps at most two decimals and drops trailing zeros, e.g. 150.50 shows as
			// "150.5" and 150.00 as "150".
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "数量:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.Qty.ToString("0.##")
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "客户简称:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.CustShortName
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "工单号:".L10N(),
				InfoValue = this.SilkWOProdNote.WorkOrder.No
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "产品批次:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.ProductBatch
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "色母号:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.ColorMasterBatch
			});
			// Only YesNo.YES maps to the yes text; any other value shows no.
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "样品订单:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.IsSampleOrderNew == YesNo.YES ? "是".L10N(): "否".L10N()
			});
			// A null SilkWeight leaves the value null rather than showing "0".
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "克重（DTEX）:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.SilkWeight.HasValue ? this.SilkWOProdNote.ProductionNote.SilkWeight.Value.ToString("0.##") : null
			});
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "内控范围:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.WeightRange
			});

            // 标准克重范围
            this.ProdNotePropertys.Add(new ProdNoteProperty
            {
                InfoName = "标准克重范围:".L10N(),
                InfoValue = silkRante
            });
            // The PostClip strand row is placed here, before the pending-quantity row; the rest of
            // the PostClip rows come after the MeshWeaving block, so row order differs by process.
            if (ProcessNameEnum.PostClip == name)
			{
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "根/股:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.Strand
				});
			}
			// A transaction is obtained from the work order controller and passed to
			// GetUnproducedQty, which returns the pending quantity already as text.
			Transaction transaction = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetTransaction();
			string productQty = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetUnproducedQty(this.SilkWOProdNote, transaction);
			this.ProdNotePropertys.Add(new ProdNoteProperty
			{
				InfoName = "待产量:".L10N(),
				InfoValue = productQty
			});
			// MeshWeaving adds mesh geometry, the first-inspection result, note state, die filter
			// and mesh count; the same filter and count rows also appear in the PostClip block.
			if (ProcessNameEnum.MeshWeaving == name)
			{
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "编织方式:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.WeavingTypeNotMap
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "宽度:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.MeshWidth
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "厚度:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.MeshThickness
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "拉网长度:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.MeshLength
				});
                // A missing result shows fixed text; otherwise the nullable result is turned into
                // its label.
                this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "首检结果:".L10N(),
                    InfoValue = !firstResult.HasValue ? "未检验" : firstResult.ToLabel()
                });
                this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "通知单状态:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.State.ToLabel()
				});
                // 模头滤网
                ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "模头滤网:".L10N(),
                    InfoValue = SilkWOProdNote.ProductionNote.OnlineChannel.ToLabel()
                });
                // 走网目数
                ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "走网目数:".L10N(),
                    InfoValue = SilkWOProdNote.ProductionNote.MeshCount.ToLabel()
                });
            }
			// This is the second PostClip block; the cold-wind flag and the spin-plate info are
			// worked out before any of its rows are added.
			if (ProcessNameEnum.PostClip == name)
			{
                // A null IsColdWind counts as false, so only an explicit true makes the row show
                // yes.
                bool hasColdWind = (this.SilkWOProdNote.ProductionNote.IsColdWind != null && (bool)this.SilkWOProdNote.ProductionNote.IsColdWind) ? true:false;
                string iscoldwind = "否";
                if (hasColdWind)
                {
                    iscoldwind = "是";
                }

                // Spin-plate info is looked up by note id. When it has no change time, the time
                // text stays empty and SpinPlateOver keeps whatever value it held before.
                ProductionNoteController.SpinPlateInfo spinPlateInfo = AppRuntime.Service.Resolve<ProductionNoteController>().getSpinPlateInfo(SilkWOProdNote.ProductionNoteId);
                string SpinPlateTime = "";
                if (spinPlateInfo.SpinPlateTime != null)
                {
                    // Converted with Convert.ToDateTime, then written in a fixed year-month-day,
                    // hour-minute-second pattern using a 24-hour clock.
                    SpinPlateTime = Convert.ToDateTime(spinPlateInfo.SpinPlateTime).ToString("yyyy-MM-dd HH:mm:ss");
                    // SpinPlateOver is assigned only when a change time exists.
                    SpinPlateOver = spinPlateInfo.SpinPlateOver;
                }
                
                this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "合同评审:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.ContractReview.ToLabel()
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "配色要求:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.ColorRequire.ToLabel()
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "团数基准:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.GroupQtyStd.ToString("0.##")
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "团重要求:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.GroupWeightReqs.ToString("0.##")
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "订单团数:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.GroupQty.ToString("0.##")
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "异常待处理量:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.AbnormalQty.ToString("0.##")
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "入库量:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.InboundQty.ToString("0.##")
				});
				// As with IsInvert below, any value other than YES, including NO, shows the NO
				// label.
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "反向张力块:".L10N(),
					InfoValue = (this.SilkWOProdNote.ProductionNote.ReverseTension != YesNo.YES) ? YesNo.NO.ToLabel() : YesNo.YES.ToLabel()
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "是否倒置:".L10N(),
					InfoValue = (this.SilkWOProdNote.ProductionNote.IsInvert != YesNo.YES) ? YesNo.NO.ToLabel() : YesNo.YES.ToLabel()
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "喷管内径mm:".L10N(),
					InfoValue = (this.SilkWOProdNote.ProductionNote.InnerDiameter ?? null)
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "配重g:".L10N(),
					InfoValue = (this.SilkWOProdNote.ProductionNote.Counterweight ?? null)
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "空气加热温度℃:".L10N(),
					InfoValue = (this.SilkWOProdNote.ProductionNote.AirHeatTemp ?? null)
				});
				this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "模头滤网:".L10N(),
                    InfoValue = this.SilkWOProdNote.ProductionNote.OnlineChannel.ToLabel()
                });
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "走网目数:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.MeshCount.ToLabel()
				});
				// The colour comes from the work order's product, not from the note.
				this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "颜色:".L10N(),
					InfoValue = this.SilkWOProdNote.WorkOrder.Product.Color
                });
                this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "是否喷水:".L10N(),
                    InfoValue = (this.SilkWOProdNote.ProductionNote.IsSprayWater ? "是".L10N() : "否".L10N()),
                });
                this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "首检结果:".L10N(),
                    InfoValue = !firstResult.HasValue ? "未检验" : firstResult.ToLabel()
                });
                // SpinPlateTime starts as an empty string, so when no change time was found the
                // row shows empty text.
                this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "喷丝板更换时间:".L10N(),
                    InfoValue = (SpinPlateTime == null ? "无" : SpinPlateTime)
                });
                this.ProdNotePropertys.Add(new ProdNoteProperty
				{
					InfoName = "通知单状态:".L10N(),
					InfoValue = this.SilkWOProdNote.ProductionNote.State.ToLabel()
				});
                // 色母附加值
                ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "色母附加值:".L10N(),
                    InfoValue = SilkWOProdNote.ProductionNote.ColorMasterExt
                });
                // 外卖草丝
                this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "外卖草丝:".L10N(),
                    InfoValue = this.SilkWOProdNote.ProductionNote.IsSaleOutGrass == null? "": this.SilkWOProdNote.ProductionNote.IsSaleOutGrass.ToLabel()
                });
                // The ?. operator leaves the value null when no allocation factory is set.
                this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "调拨工厂:".L10N(),
                    InfoValue = this.SilkWOProdNote.ProductionNote.AllocateFactory?.Name
                });
                this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "色母号变更:".L10N(),
                    InfoValue = this.SilkWOProdNote.ProductionNote.ColorMotherChanged
                });
                this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "外卖草丝卷径:".L10N(),
                    InfoValue = this.SilkWOProdNote.ProductionNote.SoGrassDiameter
                });
                this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "外卖草丝团重:".L10N(),
                    InfoValue = this.SilkWOProdNote.ProductionNote.SoGrassGroupWeight
                });
                // Shows the yes/no text chosen above from IsColdWind.
                this.ProdNotePropertys.Add(new ProdNoteProperty
                {
                    InfoName = "是否冷却风:".L10N(),
                    InfoValue = iscoldwind
                });
            }
			// ExtraInfos is built for every process, holding the product name and the remark
			// separately from the main rows.
			this.IsExtraVisible = true;
			this.ExtraInfos = new ObservableCollection<ProdNoteProperty>();
			this.ExtraInfos.Add(new ProdNoteProperty
			{
				InfoName = "产品名称:".L10N(),
				InfoValue = this.SilkWOProdNote.WorkOrder.Product.Name
			});
			this.ExtraInfos.Add(new ProdNoteProperty
			{
				InfoName = "备注:".L10N(),
				InfoValue = this.SilkWOProdNote.ProductionNote.Remark
			});
		}

		/// <summary>
		/// Replaces ProductSpinPlates with the plates the work order controller returns for this
		/// note, keeping the order they were returned in.
		/// </summary>
		public override void InitProductSpinPlates()
		{
			this.ProductSpinPlates = new ObservableCollection<ProductSpinPlate>();
			EntityList<ProductSpinPlate> productSpinPlates = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetProductSpinPlates(this.SilkWOProdNote.ProductionNoteId);
			productSpinPlates.ForEach(delegate(ProductSpinPlate p)
			{
				// Each fetched plate's note is given the work order product's colour before the
				// plate is added; this writes to the fetched entities themselves.
				p.ProductionNote.Color = this.SilkWOProdNote.WorkOrder.Product.Color;
				this.ProductSpinPlates.Add(p);
			});
		}
	}
}
