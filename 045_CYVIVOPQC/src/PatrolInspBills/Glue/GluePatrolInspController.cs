/*
 * Runs the back-glue patrol inspection workflow on the server. It scans a packed label to raise a
 * rolled inspection bill, creates and updates GluePatrolInsp headers and their per-volume
 * GluePatrolInspDetail rows from events, models or labels, and submits inspected details.
 * Submission validates the rows, marks them inspected, may add fixture bills and quality exception
 * lists, then pushes the rows' barcodes into line-side storage and allocation through SendToMES.
 * GetOrCreatePatrolBill links a detail to a PatrolInspBill whose pullout rows come from the
 * product model's standard; once a detail has a BillId, the batch SubmitDetail path rejects it.
 * The only shared state is a static lock on the scan path, and most writes run inside
 * TransactionScope blocks whose Complete call is the last step, so an exception before it skips
 * Complete.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CYVIVO.Api;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.AdjustTranDateRangeRecords;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Sort;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using PrimaryName = CYVIVO.Core.Processs.Enums.ProcessNameEnum;
using InspectionStatusEnum = CYVIVO.QMS.RolledChecks.InspectionStatusEnum;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Common;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.EventMessages.QMS.QualityExceptions;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Items;
using CYVIVO.Items.Items.Enums;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.MaterialStocks;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.TaskManagement;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PQC.BottomBackCoefs;
using CYVIVO.PQC.Configs;
using CYVIVO.PQC.Fixtures;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.PQC.PatrolInspBills.Glue.ViewModels;
using CYVIVO.PQC.PulloutStandards;
using CYVIVO.QMS;
using CYVIVO.QMS.DebugNotices;
using CYVIVO.QMS.Interface;
using CYVIVO.QMS.QualityExceptions.Lawns;
using CYVIVO.QMS.RolledChecks;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Web.QMS.RolledChecks.Enums;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.INV.Allocate;
using Process = CYVIVO.Tech.Processs.Process;
#endregion

namespace CYVIVO.PQC.PatrolInspBills.Glue
{
    public partial class GluePatrolInspController : DomainController, IGluePatrolInsp
    {
        /// <summary>
        /// Static, so one lock object is shared by every controller instance in the process. It
        /// serializes ScanCodeForGluePatrolInsp only among callers in this process.
        /// </summary>
        static readonly object _lockObject = new object();

        #region 背胶报检
        /// <summary>
        /// 扫描
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [ApiService("生产报检扫描")]
        [return: ApiReturn("返回标签信息")]
        public virtual GluePatrolInspScanData ScanCodeForGluePatrolInsp(string code, double? WipResourceId)
        {
			// The whole scan runs under the lock, from the open-bill count through
			// CreateRolledCheck's save. Without it, two scans of the same label in this process
			// could both see a zero count before either bill is saved.
			lock (_lockObject)
			{
				// A machine must be chosen before any query runs. WipResourceId is later passed to
				// CreateRolledCheck as a plain double.
				if (!WipResourceId.HasValue)
				{
					throw new ValidationException(L10nFormat("未选择背胶机台",
						  new object[]
						  {
					   code
						  }));
				}

				var result = new GluePatrolInspScanData();
				// The scanned code is matched against ItemLabel.ParentLabel, not Label. When
				// several item labels share that parent, FirstOrDefault takes whichever row comes
				// first, and its contract, note and volume fields drive the rest of the scan.
				var data = Query<ItemLabel>().Where(m => m.ParentLabel == code).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
				if (data == null)
				{
					throw new ValidationException(L10nFormat("无该【{0}】标签号",
						  new object[]
						  {
					   code
						  }));
				}

				// The serial-state row is found through its packing label's PackageNo, which must
				// equal the scanned code. It must exist, be InStock, and sit in one of the two
				// warehouse codes tested below; each failure throws a separate validation message.
				var snstate = this.Query<PackingLabelSn>()
				  .Where(m => m.PackingLabel.PackageNo == code)
				  .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

				if (snstate == null)
				{
					throw new ValidationException(L10nFormat("无【{0}】序列号状态标签",
						   new object[]
						   {
					  code
						   }));
				}

				if (snstate.SNState != SNState.InStock)
				{
					throw new ValidationException(L10nFormat("该【{0}】标签没有入库，请确认生产流程",
						   new object[]
						   {
					  code
						   }));
				}
				if (snstate.WarehouseCode != "P203" && snstate.WarehouseCode != "J003")
				{
					throw new ValidationException("当前标签不在P203或者J003仓库");
				}
                // Runs a further check from the check-lawn-detail interface on the scanned code.
                // Any exception it raises propagates out of the lock and ends the scan before the
                // result is filled.
                Resolve<CYVIVO.EventMessages.QMS.MoveCollectCheckLawnDetails.ICheckLawnDetailInterface>().IsPastValidation(code);
                // Code is set to the item label's own Label, so it can differ from the parent code
                // that was scanned.
                result.Code = data.Label;
				result.ContractNo = data.ContractNo;
				result.ProductType = data.ProductType;
				result.ProductionNoteNo = data.ProductionNoteNo;
				result.VolumeNoSortie = data.VolumeNoSortie;
				result.HandleScheme = data.HandleScheme.ToString();
				// Fixed display text for "pending inspection". It is not read back from any bill.
				result.InspectionStatus = "待检验";

				// Counts RolledCheck rows for the same note number, inspection type and sortie
				// volume number that are not Finished. Any count above zero blocks the scan.
				// CreateRolledCheck repeats the same test inside its transaction just before
				// saving.
				var billModel = this.Query<RolledCheck>()
				  .Where(m => m.ProductionNote.No == data.ProductionNoteNo && m.InspectionType == data.InspectionType &&
					  m.VolumeNo == data.VolumeNoSortie && m.InspectionStatus != InspectionStatusEnum.Finished)
				  .Count();
				if (billModel > 0)
				{
					throw new ValidationException(L10nFormat("该【{0}】标签已进行报检",
						  new object[]
						  {
					   data.Label
						  }));
				}

				// CreateRolledCheck saves the bill and also writes the customer short name into
				// the same result object before it is returned.
				CreateRolledCheck(data, WipResourceId.GetValueOrDefault(),result);

				return result;
			}
		}

		/// <summary>
		/// 自动生成背胶巡检单
		/// </summary>
		/// <param name="itemLabel"></param>
		public virtual void CreatePatrolInspBill(ItemLabel itemLabel)
		{
			var controller = Resolve<ZENNOTIABaseDataController>();
			var shift = controller.GetCurrentWorkShift();
			//创建或更新背胶巡检单
			var inspList = Query<GluePatrolInsp>().Where(m => m.ProductionNote.No == itemLabel.ProductionNoteNo && m.InspectionType == itemLabel.InspectionType).FirstOrDefault();
			// The note is looked up by the label's note number only. The header found above is
			// matched by note number and inspection type.
			var ProductionNoteData = Query<ProductionNote>().Where(m => m.No == itemLabel.ProductionNoteNo).FirstOrDefault();
			if (ProductionNoteData == null && inspList == null)
			{
				throw new ValidationException(L10nFormat("该【{0}】标签找不到通知单号",
					   new object[]
					   {
					itemLabel.Label
					   }));
			}
			// The note-volume row is matched on the label's VolumeNo, not its sortie number.
			// Work-order detail rows are then found by ProductionVolumeId equal to that row's Id.
			var ProductionNoteDetailData = Query<ProductNoteVolume>().Where(m => m.ProdNoteId == ProductionNoteData.Id && m.VolumeNo == itemLabel.VolumeNo).FirstOrDefault();
			var ProductionVolumeList = Query<ProductionWorkOrderDtl>().Where(m => m.ProductionVolumeId == ProductionNoteDetailData.Id).ToList();
			//获取底背胶方式并去重，取其首字符
			var item_one_ids = ProductionVolumeList.Select(m => m.WorkOrder.Product.BackAdheWay).ToList().GroupBy(m => m).Select(m => m.Key.First().ToString()).ToList();
			// For example, BackAdheWay values "AB", "AC", "AB" group to "AB" and "AC", whose first
			// characters give "A,A". Grouping happens before the first character is taken, so the
			// same letter can appear more than once.
			var item_one_ids_text = string.Join(",", item_one_ids);
			ProductionWorkOrderDtl items_max = null;
			if (ProductionVolumeList.Count > 0)
			{
				// Among rows with the largest Area, the loop keeps the last one in list order
				// whose AreaRate is above -2000. For example, with Areas 10, 12, 12 and AreaRates
				// 5, -3000, 1, the third row is chosen. If every largest-area row is at or below
				// -2000, items_max stays null.
				var max_factoryArea = ProductionVolumeList.Max(p => p.Area);
				Decimal ZerothList = new Decimal(-2000);
				foreach (var p in ProductionVolumeList)
				{
					if (p.Area == max_factoryArea && p.AreaRate > ZerothList)
					{
						items_max = p;
					}
				}
			}
			WorkOrder workOrder = null;
			if (items_max != null)
			{
				// The work order is loaded only when a row was chosen. Otherwise ItemId and
				// SilkName on the new detail stay null through the ?. operators.
				workOrder = GetById<WorkOrder>(items_max.WorkOrderId);
			}
			// The header creation and the detail insert share one scope, so a newly created header
			// is not committed without its detail.
			using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
			{
				// Holds the existing header's id, or null until a new header is created and
				// assigned below.
				var id = inspList?.Id;
				if (inspList == null)
				{

					// A header made here always gets the Rework type and Producing status, and its
					// number comes from PatrolInspBillController. GenerateId runs before Save so
					// the detail can reference the id in the same transaction.
					inspList = new GluePatrolInsp();
					var p = Resolve<PatrolInspBillController>();
					inspList.No = p.GetPatrolInspBillNo(typeof(GluePatrolInsp));
					inspList.ProductionNoteId = ProductionNoteData.Id;
					inspList.ExceptionQty = default(Decimal);
					inspList.InspType = GluePatrolInspType.Rework;
					inspList.OrderStatus = OrderStateEnum.Producing;
					inspList.GenerateId();
					id = inspList.Id;
					RepositoryFactory.Save(inspList);
				}

				//创建或更新背胶巡检明细信息
				var detail = new GluePatrolInspDetail();
				// The detail is always new, so each call adds another row even if one already
				// exists for this volume. The shift comes from the base-data controller's current
				// shift.
				detail.Shift = shift;
				detail.GluePatrolInspId = id.Value;
				detail.GluePatrolInspId = inspList.Id;
				detail.LineId = ProductionNoteData.MachineId;
				detail.WorkGroupId = itemLabel.WorkGroupId;
				detail.VolumeNoSortie = itemLabel.VolumeNoSortie;
				detail.Model = itemLabel.Specification;
				// Stores the comma list of first characters built above, such as "A,A".
				detail.GlueName = item_one_ids_text;
				detail.State = GluePatrolInspState.Created;
				detail.ItemId = workOrder?.ProductId;
				detail.SilkName = workOrder?.SilkName; 
				RepositoryFactory.Save(detail);
				tran.Complete();
			}

		}
        /// <summary>
        /// 生成报检单
        /// </summary>
        public virtual void CreateRolledCheck(ItemLabel itemLabel,double WipResourceId, GluePatrolInspScanData result)
        {
            //创建或更新背胶巡检单
            var ProductionNoteData = this.Query<ProductionNote>().Where(m => m.No == itemLabel.ProductionNoteNo && m.Process.PrimaryName == PrimaryName.GluePatrol).FirstOrDefault();

            //只有背胶报检的，才会自动生成目前是背胶巡检单，最终是报检单
            var inspList = this.Query<GluePatrolInspDetail>()
                 .Where(m => m.GluePatrolInsp.ProductionNoteId == ProductionNoteData.Id && m.ParentLabel == itemLabel.ParentLabel)
                 .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // The note must belong to the glue-patrol process, and the detail is matched on that
            // note's id and the label's ParentLabel. That detail's WorkGuid is copied to the new
            // bill, so no bill can be created without a matching detail.
            if (inspList == null)
            {
                throw new ValidationException(L10nFormat("找不到报工ID",
                        new object[] { itemLabel.Label }));
            }

            // Mutates the caller's scan result so the scan response carries the customer short
            // name.
            result.CustShortName = ProductionNoteData?.CustShortName;

            // The volume row is matched through ProductionVolume.VolumeNo and loaded with view
            // properties because SilkNameView is read from it below.
            var ProductionNoteDetailData = Query<ProductNoteVolume>().Where(m => m.ProdNoteId == ProductionNoteData.Id && m.ProductionVolume.VolumeNo == itemLabel.VolumeNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
			var ProductionNoteController = Resolve<ProductionNoteController>();
			var billModel = new RolledCheck();
            // GetWorkOrdersByLawn returns one work order, which supplies ProductModel and
            // ProductId.
            var workOrders = ProductionNoteController.GetWorkOrdersByLawn(ProductionNoteDetailData.ProductionVolumeId.GetValueOrDefault());

            // The check number comes from RolledCheckController, not from the patrol-bill number
            // rule used for GluePatrolInsp.
            billModel.CheckNo = Resolve<RolledCheckController>().GetCheckNo();

            billModel.ContractNo = itemLabel.ContractNo;
            billModel.CustomerName = ProductionNoteData.CustShortName;
            billModel.WorkGuid = inspList.WorkGuid;
            billModel.ProductionNoteId = ProductionNoteData.Id;
            billModel.ProductModel = workOrders.Product.ProductType; 
            billModel.VolumeNo = itemLabel.VolumeNoSortie;
            billModel.InspectionStatus = InspectionStatusEnum.Created;
            billModel.InspectionType = itemLabel.InspectionType;
            billModel.SikllName = ProductionNoteDetailData.SilkNameView;
            // Length and width are rounded to two decimals before being stored as text; for
            // example, 25.456 becomes "25.46".
            billModel.TureVolumeLong = Math.Round(ProductionNoteDetailData.VolumeLong, 2).ToString();
            billModel.TureVolumeWidth = Math.Round(ProductionNoteDetailData.Width, 2).ToString();
            billModel.ProductId = workOrders.ProductId;
            billModel.WipResourceId = WipResourceId;
			// The default type is BackGlueCheck. It switches to CatSilkCheck only when the machine
			// exists and its code starts with "B" or "P".
			billModel.BillType = RolledCheckType.BackGlueCheck;
			var wipResource = this.GetById<WipResource>(WipResourceId, new EagerLoadOptions().LoadWithViewProperty());
			if (wipResource != null && (wipResource.Code.StartsWith("B") || wipResource.Code.StartsWith("P")))
			{
				billModel.BillType = RolledCheckType.CatSilkCheck;
			}
			// The label's note line number selects the note-volume row used for PreDiameter and
			// for finding the sortie record.
			int lineNo = Convert.ToInt32(itemLabel.ProductionNoteLineNo);
			var volumeNo = itemLabel.VolumeNoSortie;
			// A note with no volume row for this line number stops the bill with a validation
			// error.
			var productNoteVolume = this.Query<ProductNoteVolume>()
				.Where(m => m.LineNo == lineNo && m.ProdNoteId == ProductionNoteData.Id)
				.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
			if (productNoteVolume == null) throw new ValidationException(L10nFormat("没有找到通知单[0]，行号[{1}]的卷号段", itemLabel.ProductionNoteNo, lineNo));

			// The sortie record is matched on note number, production volume id and the label's
			// sortie number, and its back-glue machine id is copied to the bill.
			var volumeNoSorties = this.Query<VolumeNoSortie>()
				.Where(m => m.ProductionNote.No == itemLabel.ProductionNoteNo && m.VolumeId == productNoteVolume.ProductionVolumeId && m.No == volumeNo).FirstOrDefault();
			billModel.BackGlueWipResourceId = volumeNoSorties.BackGlueMachineId;
			billModel.PreDiameter = productNoteVolume.PreDiameter;
			billModel.ItemLabelCode = itemLabel.ParentLabel;

			// For example, labels "L1" and "L2" under one parent give JoinItemLabelNo "L1,L2".
			var labelList = this.Query<ItemLabel>().Where(m => m.ParentLabel == itemLabel.ParentLabel).ToList();
			//背胶巡检单会涉及到合报情形的，此处用于记录合报信息:不管是否合报，都写入当前条码
			//此处写，一个是开立巡检单时建模会用到，另一个用于一物一码时同样的模型信息也可以得到
			//作此处理，不会影响原来的Code(无法去掉原来的Code，影响素印的开立虚拟巡检单)
			billModel.JoinItemLabelNo = string.Join(",", labelList.Select(m => m.Label).ToList());

			// An undispatched finished-goods-in allocation for the parent label blocks the bill.
			// This check runs before the transaction opens.
			var finInAllocate = this.Query<FinInAllocate>()
			.Where(m => m.PackageNo == itemLabel.ParentLabel
				 && m.AllocateState == AllocateState.UnDispatch
				 )
			.FirstOrDefault();

            if (finInAllocate != null)
            {
                //存在未完成的成品入库调拨单，则终止
                throw new ValidationException("存在未完成的成品入库调拨单，不允许报检");
            }


            // The duplicate test is repeated inside the scope so that a bill saved between the
            // scan-time count and this point is still caught before Save.
            using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                var ids = this.Query<RolledCheck>()
                    .Where(m => m.ProductionNote.No == itemLabel.ProductionNoteNo && m.InspectionType == itemLabel.InspectionType && m.VolumeNo == itemLabel.VolumeNoSortie && m.InspectionStatus != InspectionStatusEnum.Finished)
                                .Count();
                if (ids > 0)
                {
                    throw new ValidationException(L10nFormat("该【{0}】标签已进行报检",
                           new object[] { itemLabel.Label }));
                }

                RepositoryFactory.Save(billModel);

                tran.Complete();
            }

        }

        /// <summary>
        /// Returns the database time minus one day when the current database time falls inside any
        /// adjustment range projected into the current month, and null otherwise. Only the day,
        /// hour, minute and second of each range's dates are used.
        /// </summary>
        public virtual DateTime? GetAppointAsnTransactionDate()
        {
			DateTime? result=null;
			// All adjustment records are loaded with no filter, and the first one whose projected
			// range contains now decides the result.
			var manual = Query<AdjustTranDateRangeRecord>().ToList();

			foreach (var item in manual)
			{
				// Begin must be earlier than End, compared as full stored dates rather than
				// projected ones; other records are skipped.
				if (item != null && item.BeginDate < item.EndDate)
				{
					// Uses the database clock, so the result does not depend on the application
					// server's time.
					var nowTime = this.GetRepository<GluePatrolInsp>().GetDbTime();
					// The current year and month are combined with the stored day. For example, a
					// stored day of 31 makes the DateTime constructor throw
					// ArgumentOutOfRangeException in a 30-day month.
					var nowBeginDate = new DateTime(nowTime.Year, nowTime.Month, item.BeginDate.Day, item.BeginDate.Hour, item.BeginDate.Minute, item.BeginDate.Second);
					var nowEndDate = new DateTime(nowTime.Year, nowTime.Month, item.EndDate.Day, item.EndDate.Hour, item.EndDate.Minute, item.EndDate.Second);
					if (nowBeginDate <= nowTime && nowTime <= nowEndDate)
					{
						// For example, a range from day 1 00:00:00 to day 3 12:00:00 with database
						// time on day 2 at 08:00 returns day 1 at 08:00.
						result = (nowTime.AddDays(-1));
						break;
					}
				}
			}
			return result;
		}

        #endregion

        /// <summary>
        /// 首检完成
        /// </summary>
        /// <param name="productionNoteId"></param>
        public void FinishGluePatrolInsp(double productionNoteId)
        {
            // Only the Normal, Tuft header of the note is finished. If none exists, nothing is
            // written.
            var glueModel = this.Query<GluePatrolInsp>()
                .Where(p => p.ProductionNoteId == productionNoteId && p.InspType == GluePatrolInspType.Normal && p.InspectionType == InspectionType.Tuft).FirstOrDefault();
            if (glueModel != null)
            {
                var id = glueModel.Id;
                using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    // The status update and any sample-block numbering share one scope. A missing
                    // number rule throws before Complete, so Complete is skipped for both.
                    DB.Update<GluePatrolInsp>().Set(p => p.OrderStatus, OrderStateEnum.Finish).Where(p => p.Id == id).Execute();
                    var fixtureBills = this.Query<FixtureBill>().Where(p => p.GluePatrolInspId == id).ToList();
                    // A number is generated only when fixture bills exist and at least one has no
                    // sample block number.
                    if (fixtureBills.Count > 0 && fixtureBills.Any(p => p.SampleBlockNo.IsNullOrEmpty()))
                    {
                        var config = ConfigService.GetConfig(new SampleBlockNoConfig(), typeof(GluePatrolInsp));
                        if (config == null || config.NumberRuleId == null || config.NumberRuleId <= 0)
                            throw new ValidationException(L10N("未找到样块编码生成规则,请检查【背胶巡检】的配置项"));
                        // GenerateSegment returns a sequence and only its first value is used.
                        // That one number is written to every fixture bill of the header,
                        // including bills that already had a number.
                        var sampleBlockNo = Resolve<NumberRuleController>().GenerateSegment(config.NumberRuleId.Value).FirstOrDefault();
                        // The sample block date uses the application server clock (DateTime.Now),
                        // unlike the database time used elsewhere in this class.
                        DB.Update<FixtureBill>().Set(p => p.OrderStatus, OrderStateEnum.Finish).Set(p => p.SampleBlockNo, sampleBlockNo)
                            .Set(p => p.SampleBlockNoDate, DateTime.Now).Where(p => p.GluePatrolInspId == id).Execute();
                    }
                    tran.Complete();
                }
            }
        }

        /// <summary>
        /// 编辑背胶巡检中的草丝克重
        /// </summary>
        /// <param name="editSilkWeightVm"></param>
        public virtual void EditSilkWeight(EditSilkWeightViewModel editSilkWeightVm)
        {
            // Silk weight must be positive, while base cloth weight and silk cost are text fields
            // that only need to be non-empty.
            if (editSilkWeightVm.SilkWeight <= decimal.Zero)
                throw new ValidationException(L10N("【草丝克重】应该大于零"));
            if (editSilkWeightVm.BaseClothWeight.IsNullOrEmpty())
                throw new ValidationException(L10N("【底布克重】不能为空"));
            if (editSilkWeightVm.SilkCost.IsNullOrEmpty())
                throw new ValidationException(L10N("【草丝放耗】不能为空"));
            // Only details with no InspectDate are loaded, so rows already inspected keep their
            // old weights. They are read before the transaction opens.
            var details = this.Query<GluePatrolInspDetail>().Where(p => p.GluePatrolInspId == editSilkWeightVm.BillId && p.InspectDate == null).ToList();
            using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // The header receives all three values: silk weight, silk cost and base cloth
                // weight.
                DB.Update<GluePatrolInsp>().Set(p => p.SilkWeight, editSilkWeightVm.SilkWeight)
                    .Set(p => p.SilkCost, editSilkWeightVm.SilkCost)
                        .Set(p => p.BaseClothWeight, editSilkWeightVm.BaseClothWeight).Where(p => p.Id == editSilkWeightVm.BillId).Execute();

                if (details.Count > 0)
                {
                    var glueDetailIdList = details.Select(p => p.Id).ToList();
                    // Patrol bill ids are gathered from the selected details that have one, then
                    // copied into a plain List of double for the Contains filter below.
                    var patrolInspBillIdList = details.Where(p => p.BillId.HasValue).Select(p => p.BillId).ToList();
                    List<double> copyPatrolInspBillIdList = new List<double>();
                    foreach (var item1 in patrolInspBillIdList)
                    {
                        if (item1.HasValue)
                            copyPatrolInspBillIdList.Add(item1.Value);
                    }
                    // Details get SilkWeight and BaseCloth but not SilkCost. The linked patrol
                    // bills get SilkWeight and SilkCost but not base cloth.
                    DB.Update<GluePatrolInspDetail>()
                        .Set(p => p.SilkWeight, editSilkWeightVm.SilkWeight)
                        .Set(p => p.BaseCloth, editSilkWeightVm.BaseClothWeight).Where(p => glueDetailIdList.Contains(p.Id)).Execute();
                    if (copyPatrolInspBillIdList.Count > 0)
                        DB.Update<PatrolInspBill>()
                            .Set(p => p.SilkWeight, editSilkWeightVm.SilkWeight)
                            .Set(p => p.SilkCost, editSilkWeightVm.SilkCost).Where(p => copyPatrolInspBillIdList.Contains(p.Id)).Execute();
                }
                tran.Complete();
            }
        }

		/// <summary>
		/// Finds or creates the header for an event's note, inspection kind and inspection type. It
		/// then either inserts a detail built from the event, or updates the existing detail
		/// matched on volume, sortie number and parent label. These saves are not wrapped in a
		/// transaction scope here.
		/// </summary>
		public void GenerateGluePatrolInsp(GluePatrolInspEvent inspEvent)
		{
			var shiftController = Resolve<ZENNOTIABaseDataController>();
			var patrolInspBillController = Resolve<PatrolInspBillController>();
			var shift = shiftController.GetCurrentWorkShift();

			//创建或更新背胶巡检单
			var gluePatrolInsp = this.Query<GluePatrolInsp>().Where(p => p.ProductionNoteId == inspEvent.ProductionNoteId
							  && p.InspType == inspEvent.InspType
							&& p.InspectionType== inspEvent.InspectionType).FirstOrDefault();
			// A new header takes its number from PatrolInspBillController and starts in Producing
			// status.
			if (gluePatrolInsp == null)
			{
				gluePatrolInsp = new GluePatrolInsp();
				gluePatrolInsp.GenerateId();
				gluePatrolInsp.No = patrolInspBillController.GetPatrolInspBillNo(typeof(GluePatrolInsp));
				gluePatrolInsp.InspectionType = inspEvent.InspectionType;
				gluePatrolInsp.OrderStatus = OrderStateEnum.Producing;
				gluePatrolInsp.ProductionNoteId = inspEvent.ProductionNoteId;
				gluePatrolInsp.InspType = inspEvent.InspType;
				RepositoryFactory.Save(gluePatrolInsp);
			}

			// The detail key is header id, production volume id, reported sortie number and parent
			// label. An event differing in any of these creates a new row.
			var gluePatrolInspDetail = this.Query<GluePatrolInspDetail>().Where(p => p.GluePatrolInspId == gluePatrolInsp.Id
								  && p.VolumeId == inspEvent.ProductionVolumeId
								  && p.VolumeNoSortie == inspEvent.ReportVolumeNo)
							  .Where(p => p.ParentLabel == inspEvent.ParentLabel).FirstOrDefault();
			if (gluePatrolInspDetail == null)
			{
				gluePatrolInspDetail = new GluePatrolInspDetail();
				gluePatrolInspDetail.GenerateId();

				gluePatrolInspDetail.GluePatrolInspId = gluePatrolInsp.Id;
				gluePatrolInspDetail.Shift = shift;
				gluePatrolInspDetail.WorkGuid = inspEvent.WorkGuid;
				gluePatrolInspDetail.VolumeId = inspEvent.ProductionVolumeId;
				gluePatrolInspDetail.VolumeNoSortie = inspEvent.ReportVolumeNo;
				gluePatrolInspDetail.Model = inspEvent.Model;
				gluePatrolInspDetail.SpecModel = inspEvent.SpecModel;
				gluePatrolInspDetail.ProductModel = inspEvent.ProductModel;
				gluePatrolInspDetail.WorkGroupId = inspEvent.WorkGroupId;
				gluePatrolInspDetail.WorkShopId = inspEvent.WorkShopId;
				gluePatrolInspDetail.LineId = inspEvent.LineId;
				gluePatrolInspDetail.VolumeLong = inspEvent.VolumeLong;
				gluePatrolInspDetail.LabelNo = inspEvent.LabelNo;
				gluePatrolInspDetail.ParentLabel = inspEvent.ParentLabel;
				gluePatrolInspDetail.ItemId = inspEvent.ProductId;
				gluePatrolInspDetail.SilkName = inspEvent.SilkName;
				gluePatrolInspDetail.TuftingMachine = inspEvent.TuftingMachine;
				gluePatrolInspDetail.VolumeLongStd = inspEvent.VolumeLongStd;

				gluePatrolInspDetail.LoadItemTime = inspEvent.LoadItemTime;
				gluePatrolInspDetail.ReportTime = inspEvent.ReportTime;
				// IsReport is true exactly when the event carries a ReportTime.
				gluePatrolInspDetail.IsReport = inspEvent.ReportTime.HasValue;
				// Only the four listed integer values map to GrassVolumeType. Any other integer
				// leaves the field unset.
				if (inspEvent.GrassVolumeType.HasValue)
				{
					if (inspEvent.GrassVolumeType == (int)GrassVolumeType.New)
						gluePatrolInspDetail.GrassVolumeType = GrassVolumeType.New;
					else if (inspEvent.GrassVolumeType == (int)GrassVolumeType.Repair)
						gluePatrolInspDetail.GrassVolumeType = GrassVolumeType.Repair;
					else if (inspEvent.GrassVolumeType == (int)GrassVolumeType.Recycle)
						gluePatrolInspDetail.GrassVolumeType = GrassVolumeType.Recycle;
					else if (inspEvent.GrassVolumeType == (int)GrassVolumeType.Return)
						gluePatrolInspDetail.GrassVolumeType = GrassVolumeType.Return;
				}

				RepositoryFactory.Save(gluePatrolInspDetail);
			}
			else
			{
				// In the update path the mapped value is written even when it is null, so an event
				// without a recognized grass type clears the stored one.
				GrassVolumeType? grassVolumeType = null;
				if (inspEvent.GrassVolumeType.HasValue)
				{
					if (inspEvent.GrassVolumeType == (int)GrassVolumeType.New)
						grassVolumeType = GrassVolumeType.New;
					else if (inspEvent.GrassVolumeType == (int)GrassVolumeType.Repair)
						grassVolumeType = GrassVolumeType.Repair;
					else if (inspEvent.GrassVolumeType == (int)GrassVolumeType.Recycle)
						grassVolumeType = GrassVolumeType.Recycle;
					else if (inspEvent.GrassVolumeType == (int)GrassVolumeType.Return)
						grassVolumeType = GrassVolumeType.Return;
				}

				var data = DB.Update<GluePatrolInspDetail>().Where(p => p.Id == gluePatrolInspDetail.Id);
				// A report event updates report time, length, WorkGuid and grass type. It also
				// sets IsReport on the linked patrol bill when the detail already has one.
				if (inspEvent.ReportTime.HasValue)
				{
					data.Set(p => p.ReportTime, inspEvent.ReportTime).Set(p => p.IsReport, true).Set(p => p.VolumeLong, inspEvent.VolumeLong)
						.Set(p => p.WorkGuid, inspEvent.WorkGuid).Set(p => p.GrassVolumeType, grassVolumeType).Execute();
					if (gluePatrolInspDetail.BillId.HasValue)
						DB.Update<PatrolInspBill>().Where(p => p.Id == gluePatrolInspDetail.BillId)
							.Set(p => p.IsReport, true).Execute();
				}
				else
				{
					// A non-report event updates the line, tufting machine, shift, load time and
					// grass type instead. Report fields are left unchanged.
					data.Set(p => p.LineId, inspEvent.LineId)
					.Set(p => p.TuftingMachine, inspEvent.TuftingMachine)
					.Set(p => p.Shift, inspEvent.Shift)
					.Set(p => p.LoadItemTime, inspEvent.LoadItemTime).Set(p => p.GrassVolumeType, grassVolumeType).Execute();
				}
			}
		}
		/// <summary>
		/// Clears line, tufting machine, shift and load time on the matching details. The tufting
		/// machine becomes an empty string rather than null.
		/// </summary>
		public void MatRtnModifyGluePatrolInsp(GluePatrolInspEvent inspEvent)
		{
			double? LineId = null;
			string TuftingMachine = string.Empty;
			WorkShift? Shift = null;
			DateTime? LoadItemTime = null;

			// The filter has no parent-label condition, so every detail under the header with this
			// volume and sortie number is cleared.
			DB.Update<GluePatrolInspDetail>().Where(p => p.GluePatrolInspId == inspEvent.GluePatrolInspId
								&& p.VolumeId == inspEvent.ProductionVolumeId
								&& p.VolumeNoSortie == inspEvent.ReportVolumeNo)
							.Set(p => p.LineId, LineId)
					.Set(p => p.TuftingMachine, TuftingMachine)
					.Set(p => p.Shift, Shift)
					.Set(p => p.LoadItemTime, LoadItemTime).Execute();
		}

		/// <summary>
		/// Uses the same header key as GenerateGluePatrolInsp and returns null when no header
		/// exists.
		/// </summary>
		public double? GetGluePatrolInspId(GluePatrolInspEvent inspEvent)
		{
			var gluePatrolInsp = this.Query<GluePatrolInsp>().Where(p => p.ProductionNoteId == inspEvent.ProductionNoteId
							  && p.InspType == inspEvent.InspType
								&& p.InspectionType == inspEvent.InspectionType).FirstOrDefault();
			return gluePatrolInsp?.Id;
		}

		/// <summary>
		/// 根据生产通知单编号查询背胶巡检
		/// </summary>
		/// <param name="noteNo"></param>
		/// <returns></returns>
		public virtual GluePatrolInsp GetGluePatrolInsp(string noteNo)
        {
            // Matches on note number only, so when a note has several headers of different types,
            // the first returned is used.
            var data = this.Query<GluePatrolInsp>().Where(p => p.ProductionNote.No == noteNo).FirstOrDefault();
            return data;
        }



        /// <summary>
        /// Fills JoinDefectDescription on headers from their comma-separated defect id lists,
        /// looking up all ids in one call.
        /// </summary>
        private void SetDefects(EntityList<GluePatrolInsp> list)
        {
            var models = list.Where(p => p.DefectCodes.IsNotEmpty()).ToList();
            if (!models.Any()) return;
            // Empty segments are dropped. For example, "3,,5" yields ids "3" and "5".
            var defectCodes = models.SelectMany(p => p.DefectCodes.Split(',')).Where(p => p.IsNotEmpty()).Distinct().ToList();
            if (defectCodes.Count <= 0) return;
            var defectIds = defectCodes.ConvertAll(Convert.ToDouble);
            var defects = this.Resolve<DefectController>().GetDefectsByIds(defectIds);
            if (!defects.Any()) return;
            foreach (var model in models)
            {
                if (model.DefectCodes.IsNullOrEmpty()) continue;
                var tempIds = model.DefectCodes.Split(',').Where(p => p.IsNotEmpty()).ToList().ConvertAll(Convert.ToDouble);
                if (!tempIds.Any()) continue;
                // Descriptions follow the order of the defects returned by GetDefectsByIds, not
                // the order of ids in the header's text.
                model.JoinDefectDescription = string.Join(",",
                    defects.Where(p => tempIds.Contains(p.Id)).Select(p => p.Description).ToList());
            }
        }

        /// <summary>
        /// Creates details for a batch of models in one transaction, reusing or creating a header
        /// per note and inspection kind. It writes each saved header's id and number back into its
        /// model.
        /// </summary>
        public virtual void CreateGlueInsp(List<GluePatrolInspModel> inspModels) 
        {
            var controller = Resolve<ZENNOTIABaseDataController>();
            var shift = controller.GetCurrentWorkShift();

            // Any model without details rejects the whole batch before anything is queried or
            // written.
            if (inspModels.Any(p => p.Details == null || p.Details.Count == 0))
                throw new ValidationException(L10N("没有卷号明细，不允许创建背胶巡检！"));

            var noteNos = inspModels.Select(p => p.ProductionNoteNo).ToList();
            var notes = this.Query<ProductionNote>()
                .Where(p => noteNos.Contains(p.No))
                .ToList();
            // Existing headers for all the notes are loaded once with their DetailList, so the
            // duplicate check below sees the saved rows.
            var noteIds = notes.Select(p => (double?)p.Id).ToList();
            var inspList = Query<GluePatrolInsp>()
                .Where(x => noteIds.Contains(x.ProductionNoteId))
                .ToList(new EagerLoadOptions().LoadWith(GluePatrolInsp.DetailListProperty));

            // Fallback process used when a detail row carries no process id.
            var defaultProcess = this.Query<Process>().Where(p => p.PrimaryName == PrimaryName.GluePatrol).FirstOrDefault();

            // One scope covers every model. An exception for a later model skips Complete, so
            // headers saved for earlier models are not committed either.
            using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                inspModels.ForEach(p =>
                {
                    // 1、生通单
                    var note = notes.FirstOrDefault(x => x.No == p.ProductionNoteNo && x.NoteType == ProdNoteType.ProductionNote);
                    // The note must exist with NoteType ProductionNote; the other note types
                    // loaded by number are ignored.
                    if (note == null) throw new ValidationException(L10nFormat("报检失败，生产通知单号[{0}]不存在！", p.ProductionNoteNo));

                    // 2、本次检验单的卷份数据
                    var newNoSorties = p.Details.Select(x => x.VolumeNoSortie).ToList();
                    // Sortie records are read for this note so each detail can take its VolumeId.
                    // A sortie with no record gets a null VolumeId.
                    var volumeNoSortieList = this.Query<VolumeNoSortie>()
                        .Where(x => x.ProductionNoteId == note.Id && newNoSorties.Contains(x.No))
                        .ToList();

                    // 3、检验单    
                    var insp = inspList.FirstOrDefault(x => x.ProductionNoteId == note.Id && x.InspType == p.InspType);
                    // Headers are matched on note and InspType only. A new one is always given the
                    // Tuft inspection type.
                    if (insp == null)
                    {
                        insp = new GluePatrolInsp();
                        insp.ProductionNoteId = note.Id;
                        insp.InspType = p.InspType;
                        insp.OrderStatus = OrderStateEnum.Producing;
                        insp.InspectionType = InspectionType.Tuft;
                        insp.GenerateId();
                    }

                    //4、已存在的检验卷份，本次检验卷份基础信息
                    var existNoSorties = insp.DetailList.Select(x => x.VolumeNoSortie).ToList();
                    // existNoSorties is computed once before the rows are added, so two rows with
                    // the same sortie number in one request are both added.
                    decimal baseClothNumber = default(decimal);

                    // The base cloth text of the model's product is summed by GetBaseClothSumQty.
                    // With no product found, BaseCloth becomes "0".
                    var item = GetById<Item>(p.ProductId);
                    if(item!=null)
                        baseClothNumber = GetBaseClothSumQty( item.BaseCloth);

                    p.Details.ForEach(x =>
                    {
                        if (existNoSorties.Contains(x.VolumeNoSortie))
                            throw new ValidationException(L10nFormat("报检失败，已存在同生产通知单号[{0}]，卷号[{1}]，单据类别[{2}]的检验单！", p.ProductionNoteNo, x.VolumeNoSortie, p.InspType.ToLabel()));


                        var volumeNoSortie = volumeNoSortieList.FirstOrDefault(d => d.No == x.VolumeNoSortie);

                        var detail = new GluePatrolInspDetail();
                        detail.GenerateId();

                        detail.Shift = shift;
                        detail.VolumeId = volumeNoSortie?.VolumeId;
                        detail.LineId = x.LineId;
                        detail.VolumeNoSortie = x.VolumeNoSortie;
                        detail.Model = x.Model;
                        detail.GlueName = x.GlueName;
                        detail.WorkShopId = x.WorkShopId;
                        detail.WorkGroupId = x.WorkGroupId;
                        detail.ProcessId = x.ProcessId;
                        detail.VolumeLong = x.VolumeLong;
                        detail.ItemId = p.ProductId;
                        detail.SilkName = p.SilkName;
                        // This assignment overrides the one above: a process id of 0 or less falls
                        // back to the glue-patrol process, which may itself be null.
                        detail.ProcessId = x.ProcessId > 0 ? x.ProcessId : defaultProcess?.Id;
                        detail.BaseCloth = baseClothNumber.ToString();

						// Same integer-to-enum mapping as in GenerateGluePatrolInsp; unmatched
						// values leave the field unset.
						if (x.GrassVolumeType.HasValue)
						{
							if (x.GrassVolumeType == (int)GrassVolumeType.New)
								detail.GrassVolumeType = GrassVolumeType.New;
							else if (x.GrassVolumeType == (int)GrassVolumeType.Repair)
								detail.GrassVolumeType = GrassVolumeType.Repair;
							else if (x.GrassVolumeType == (int)GrassVolumeType.Recycle)
								detail.GrassVolumeType = GrassVolumeType.Recycle;
							else if (x.GrassVolumeType == (int)GrassVolumeType.Return)
								detail.GrassVolumeType = GrassVolumeType.Return;
						}
                        insp.DetailList.Add(detail);
                    });

                    // Calls this class's Save, which assigns the number when it is empty and
                    // rewrites every detail in the list before the repository save.
                    Save(insp);

                    // Writes the saved header's id and number back into the caller's model.
                    p.BillId = insp.Id;
                    p.BillNo = insp.No;
                });

                tran.Complete();
            }
        }
        /// <summary>
        /// 基础克重
        /// </summary>
        /// <returns></returns>
        public virtual decimal GetBaseClothSumQty(string baseCloth)
        {
            // Adds every run of digits in the text. For example, "120/80+15g" gives 120 + 80 + 15
            // = 215. Null or empty text gives 0.
            decimal result = 0;
            if (!baseCloth.IsNullOrEmpty())
            {
                MatchCollection matches = Regex.Matches(baseCloth, @"\d+");
                foreach (Match match in matches)
                {
                    // 尝试将匹配到的文本转换为整数
                    if (int.TryParse(match.Value, out int number))
                    {
                        // A run too long for int fails TryParse and is skipped. For example,
                        // "99999999999" adds nothing.
                        result = result + number;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Prepares the header and each detail before one repository save.
        /// </summary>
        public virtual void Save(GluePatrolInsp model)
        {
            var ctl = Resolve<PatrolInspBillController>();

            // A number is generated only when the header has none, so repeated saves keep the
            // first number.
            if (!model.No.IsNotEmpty())
            {
                model.No = ctl.GetPatrolInspBillNo(typeof(GluePatrolInsp));
            }

            model.DetailList.ForEach(x =>
            {
                // A missing shift is taken from the database time through
                // PatrolInspBillController.
                if (x.Shift == null)
                    x.Shift = ctl.GetShiftByDbTime();

                // Every row in DetailList is set to Created, whether it is new or was loaded with
                // the header.
                x.State = GluePatrolInspState.Created;
				decimal  baseClothNumber=default(decimal);

				var item = GetById<Item>(x.ItemId);
				if (item != null)
					baseClothNumber = GetBaseClothSumQty(item.BaseCloth);
				// Reads the detail's volume work orders through navigation properties.
				var woList = x.Volume.ProductionWorkOrderDtlList.Select(p => p.WorkOrder).ToList();
				// This return leaves only the lambda for this row. With no work orders, its silk
				// weight, yarn cost, base cloth and cloth layer are not set, and the loop moves
				// on.
				if (!woList.Any()) return;
				//更新草丝克重
				x.SilkWeight = model.SilkWeight;
				// Distinct yarn costs are joined. For example, 1.2, 1.2 and 1.5 give "1.2,1.5".
				x.TheoryYarnCost = string.Join(",", woList.Select(p => p.TheoryYarnCost).Distinct());
				x.BaseCloth = baseClothNumber.ToString();
				// The cloth layer count comes from the first work order's product.
				x.ClothLayer= woList.FirstOrDefault().Product.ClothLayerQty;
			});

            RepositoryFactory.Save(model);
        }

        /// <summary>
        /// Returns one page of a header's details with defect texts filled in and running sequence
        /// numbers set.
        /// </summary>
        public virtual EntityList<GluePatrolInspDetail> GetDetails(double parentId, double? WipResourceId, double? DetailState, PagingInfo pagingInfo, List<OrderInfo> sortInfo)
        {
            // The base order is report time, load time, then volume number. The caller's sort info
            // is applied after it.
            var query = Query<GluePatrolInspDetail>().Where(n => n.GluePatrolInspId == parentId)
                .OrderBy(p => new { ReportTime = p.ReportTime, LoadItemTime = p.LoadItemTime, VolumeNo = p.Volume.VolumeNo })
                .OrderBy(sortInfo);
            // The line condition is built only for a non-null, non-zero id, so 0 behaves like no
            // selection.
            if (WipResourceId != null && WipResourceId != 0)
            {
                query.Where(m => m.LineId == WipResourceId);
            }
            if (DetailState != null)
            {
                // The state is compared as an int against the double passed in.
                query.Where(m => (int)m.State == (int)DetailState);
            }

            var data = query.ToList(pagingInfo,
                new EagerLoadOptions().LoadWithViewProperty());

            // Fills the joined defect code, description and category texts for the loaded page
            // only.
            SetDefects(data);

            // Sequence numbers continue across pages. For example, page size 20 on page 3 starts
            // at 41.
            var i = pagingInfo.PageSize * (pagingInfo.PageNumber - 1) + 1;
            foreach (var model in data)
            {
                model.SeqDontMap = i;
                i++;
            }

            return data;
        }

        /// <summary>
        /// Fills joined defect codes, descriptions and category descriptions on detail rows from
        /// their comma-separated id lists.
        /// </summary>
        private void SetDefects(EntityList<GluePatrolInspDetail> list)
        {
            var models = list.Where(p => p.DefectCodes.IsNotEmpty()).ToList();
            if (!models.Any()) return;
            var defectCodes = models.SelectMany(p => p.DefectCodes.Split(',')).Distinct().ToList();
            if (defectCodes.Count <= 0) return;
            var defectIds = defectCodes.ConvertAll(Convert.ToDouble);
            var defects = this.Resolve<DefectController>().GetDefectsByIds(defectIds);
            if (!defects.Any()) return;
            foreach (var model in models)
            {
                if (model.DefectCodes.IsNullOrEmpty()) continue;
                var tempIds = model.DefectCodes.Split(',').ToList().ConvertAll(Convert.ToDouble);
                if (!tempIds.Any()) continue;
                // Each joined text follows the order in which GetDefectsByIds returned the
                // defects.
                model.JoinDefectCodes = string.Join(",",
                    defects.Where(p => tempIds.Contains(p.Id)).Select(p => p.Code).ToList());
                model.JoinDefectDescription = string.Join(",",
                    defects.Where(p => tempIds.Contains(p.Id)).Select(p => p.Description).ToList());
                // JoinDefectDesc receives the same description text as JoinDefectDescription.
                model.JoinDefectDesc = string.Join(",",
                    defects.Where(p => tempIds.Contains(p.Id)).Select(p => p.Description).ToList());
                model.JoinDefectCategoryDesc = string.Join(",",
                    defects.Where(p => tempIds.Contains(p.Id)).Select(p => p.CategoryDescription).ToList());
            }
        }

        /// <summary>
        /// Submits a batch of inspected details and returns the soft warning text, or an empty
        /// string when there is none.
        /// </summary>
        public virtual string SubmitDetail(List<GluePatrolInspDetail> details)
        {
            // The hard checks run first, then the state-change check, so stale rows are caught
            // before anything is written.
            SubmitValidation(details);
            ValidationInspDetail(details);

            // The soft warning is computed before any write and returned at the end; it never
            // blocks the submit.
            string softWarnMsg = SoftValidationInsp(details);

            // One database time is used for every UpdateDate stamp in this call.
            DateTime dateTime = this.GetRepository<GluePatrolInspDetail>().GetDbTime();
            foreach (var detail in details)
            {
                // Each detail gets its own scope. A failure on a later detail does not undo
                // details already committed.
                using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    // Touches UpdateDate on the detail and, below, on the parent's packing labels
                    // and item labels.
                    DB.Update<GluePatrolInspDetail>()
                        .Where(p => p.Id == detail.Id)
                        .Set(p => p.UpdateDate, dateTime).Execute();

                    if (!detail.ParentLabel.IsNullOrEmpty())
                    {
                        var pkgList = Query<PackingLabel>().Where(p => p.PackageNo == detail.ParentLabel).ToList();
                        var labelList = Query<ItemLabel>().Where(p => p.ParentLabel == detail.ParentLabel).ToList();
                        if (pkgList.Count > 0)
                        {
                            var packLabelIdList = pkgList.Select(p => p.Id).Distinct().ToList();

                            DB.Update<PackingLabel>().Where(p => packLabelIdList.Contains(p.Id))
                                .Set(p => p.UpdateDate, dateTime).Execute();
                        }
                        if (labelList.Count > 0)
                        {
                            var itemLabelIdList = labelList.Select(p => p.Id).Distinct().ToList();
                            DB.Update<ItemLabel>().Where(p => itemLabelIdList.Contains(p.Id))
                                .Set(p => p.UpdateDate, dateTime).Execute();
                        }
                    }
                    // Calls the single-detail overload, which marks the row inspected, saves it
                    // and runs the MES and exception steps.
                    SubmitDetail(detail);
                    // The header totals and fixture bill update use the first detail's header on
                    // every pass, so the batch is treated as one header.
                    var first = details.FirstOrDefault();
                    if (first != null) SubmitInsp(first.GluePatrolInspId);

                    //更新干燥箱报工
                    UpdateFixtureBill(first.GluePatrolInspId);
                    // Complete is reached only after SubmitDetail, SubmitInsp and
                    // UpdateFixtureBill have returned without an exception.
                    tran.Complete();
                }

            }

			// The inventory organization is read on the calling thread and captured for the
			// background task.
			var invOrg = AppRuntime.InvOrg;
			try
			{
				// Task.Run is not awaited, so the method can return the warning while alerts are
				// still being created.
				Task.Run(() => {
					foreach (var da in details)
					{
						// An alert is raised only when length exceeds its standard by more than 0
						// and less than 0.1. For example, 100.05 against 100 alerts, but 100.1 or
						// 100 does not.
						if (da.VolumeLong != null && da.VolumeLongStd != null && (da.VolumeLong - da.VolumeLongStd) > 0 && (da.VolumeLong - da.VolumeLongStd) < 0.1m)
						{
							var andonMessageContent = $"消息类型：背胶巡检0＜卷长放耗＜10cm异常预警";
							andonMessageContent += $"\n合同号：{da.GluePatrolInsp.ProductionNote.ContractNo}";//合同编号
							andonMessageContent += $"\n客户名称：{da.GluePatrolInsp.ProductionNote.CustShortName}";//客户名称
							andonMessageContent += $"\n生产通知单号：{da.GluePatrolInsp.ProductionNote.No}";//生产通知单号
							andonMessageContent += $"\n背胶线：{da.Line?.Name}";//背胶线
							andonMessageContent += $"\n卷号：{da.VolumeNoSortie}";//卷号
							// A detail with no BillId passes 0 as the bill id.
							Resolve<IAndonManage>().CreateAndonManagePatrolInspBill(da.BillId.GetValueOrDefault(), andonMessageContent, invOrg);

						}
					}
				});
			}
			catch (Exception ex)
			{
				throw new ValidationException(L10nFormat("安灯异常:【{0}】",
						 ex.Message));
			}

			return softWarnMsg;
        }

        /// <summary>
        /// 校验明细状态是否已变化
        /// </summary>
        /// <param name="details"></param>
        public virtual void ValidationInspDetail(List<GluePatrolInspDetail> details)
        {
            // Reloads the submitted rows from the database and compares their State with the
            // caller's copies.
            var ids = details.Select(x => x.Id).Distinct().ToList();

            var data = Query<GluePatrolInspDetail>().Where(p => ids.Contains(p.Id)).ToList();

            foreach (var nowdetail in details)
            {
                var orgDetail = data.Where(p => p.Id == nowdetail.Id).FirstOrDefault();
                if (orgDetail == null)
                {
                    // A row that no longer exists in the database stops the submit.
                    throw new ValidationException(L10N("数据库获取数据失败！"));
                }

                // For example, a row shown as Created but already Inspected in the database is
                // rejected, and the message names the stored state.
                if (nowdetail.State != orgDetail.State)
                    throw new ValidationException(L10nFormat("该明细的状态是【{0}】，已发生变化，请刷新后再操作", orgDetail.State.ToLabel()));
            }
        }

        /// <summary>
        /// 软验证
        /// </summary>
        /// <param name="details"></param>
        public virtual string SoftValidationInsp(List<GluePatrolInspDetail> details)
        {
            string softWarnMsg = "";

            var first = details.FirstOrDefault();
            // An empty list, or a header that no longer exists, gives no warning.
            if (first == null) return "";
            var detailId = first.GluePatrolInspId;
            var insp = GetById<GluePatrolInsp>(detailId);
            if (insp == null) return "";


            var queryer = Query<LawnDetail>();

            // Counts pending or processed lawn exception lines from the ZENNOTIA source without any
            // note filter. Any such line anywhere produces the warning.
            var exceptionList = queryer.Join<Lawn>((a, b) => b.Id == a.LawnId && (int?)b.LawmSource == (int)LawmSource.ZENNOTIA)
                                   .Where(p => p.LawnDetailStatus == LawnDetailStatus.ToProcess || p.LawnDetailStatus == LawnDetailStatus.Processed).ToList();
            // The warning text refers to unprocessed quality exception lists for the tufting
            // process.
            if (exceptionList.Count > 0) softWarnMsg = "当前通知单簇绒工序存在未处理的质量异常清单！";

            return softWarnMsg;
        }

        /// <summary>
        /// 巡检单
        /// </summary>
        /// <param name="details"></param>
        public virtual void UpdatePatrolInspBills(List<GluePatrolInspDetail> details)
        {
            // Copies IsCustomerBill from each detail to the patrol bills whose GlueDetailId is
            // that detail's id, one update per detail. A null or empty list does nothing.
            if (details == null || details.Count <= 0) return;
            foreach (var item in details)
            {
                DB.Update<PatrolInspBill>()
                    .Set(p => p.IsCustomerBill, item.IsCustomerBill)
                    .Where(p => p.GlueDetailId == item.Id).Execute();
            }
        }

        /// <summary>
        /// 更新干燥箱明细
        /// </summary>
        /// <param name="gluePatrolInspId"></param>
        public virtual void UpdateFixtureBill(double gluePatrolInspId)
        {
            // Numbers fixture bills only once the header is already Finish. It opens no scope of
            // its own, so in SubmitDetail it runs inside the caller's transaction.
            var gluePatrol = GetById<GluePatrolInsp>(gluePatrolInspId);
            if (gluePatrol != null && gluePatrol.OrderStatus.GetValueOrDefault() == OrderStateEnum.Finish)
            {
                var fixtureBills = this.Query<FixtureBill>().Where(p => p.GluePatrolInspId == gluePatrol.Id).ToList();
                // Same rule as FinishGluePatrolInsp: a missing number rule throws, and one
                // generated number is written to every fixture bill of the header.
                if (fixtureBills.Count > 0 && fixtureBills.Any(p => p.SampleBlockNo.IsNullOrEmpty()))
                {
                    var config = ConfigService.GetConfig(new SampleBlockNoConfig(), typeof(GluePatrolInsp));
                    if (config == null || config.NumberRuleId == null || config.NumberRuleId <= 0)
                        throw new ValidationException(L10N("未找到样块编码生成规则,请检查【背胶巡检】的配置项"));
                    var sampleBlockNo = Resolve<NumberRuleController>().GenerateSegment(config.NumberRuleId.Value).FirstOrDefault();
                    DB.Update<FixtureBill>().Set(p => p.OrderStatus, OrderStateEnum.Finish).Set(p => p.SampleBlockNo, sampleBlockNo)
                                .Set(p => p.SampleBlockNoDate, DateTime.Now).Where(p => p.GluePatrolInspId == gluePatrolInspId).Execute();
                }
            }
        }
        /// <summary>
        /// Checks the caller's values first, then the stored rows, which are reloaded through
        /// SplitContains.
        /// </summary>
        private void SubmitValidation(List<GluePatrolInspDetail> details)
        {
            var ids = details.Select(p => p.Id).ToList();
            // Every row needs a result. Failed rows need both defect codes and a description, and
            // failed rows with a process mode need a responsible person.
            if (details.Any(x => !x.InspectionResult.HasValue))
                throw new ValidationException(L10N("选中的明细,存在数据未输入判定！"));
            if (details.Any(x => x.InspectionResult == CYVIVO.Common.InspectionResult.Failed && (x.DefectCodes.IsNullOrEmpty() || x.DefectDescription.IsNullOrEmpty())))
                throw new ValidationException(L10N("选中的明细,存在不合格的数据，没有缺陷代码或缺陷描述！"));
            if (details.Any(x => x.InspectionResult == CYVIVO.Common.InspectionResult.Failed && x.ProcessMode != null && x.Responsible.IsNullOrEmpty()))
                throw new ValidationException(L10N("选中的明细,存在不合格处理的数据，没有处理人！"));

			foreach (var da in details)
			{
				// A Repair grass volume released to the machine must state whether it is reworked.
				if (da !=null && da.GrassVolumeType == GrassVolumeType.Repair && da.ProcessMode == ZENNOTIAProcessMode.ReleaseMachine)
				{
					if (da.IsRework ==null)
					{
						throw new ValidationException(L10nFormat("当草卷类型【{0}】、 处理方案【{1}】时，必须填写【是否返工返修】", da.GrassVolumeType?.ToLabel(), da.ProcessMode?.ToLabel()));
					}
				}
			}
			var allDetails = ids.SplitContains(splitIds =>
            {
                return Query<GluePatrolInspDetail>().Where(p => splitIds.Contains(p.Id)).ToList();
            });
            // Stored rows must not be inspected already, must have no patrol bill, and must be
            // reported. Rows with a bill take the patrol-bill path instead.
            if (allDetails.Any(x => x.State == GluePatrolInspState.Inspected))
                throw new ValidationException(L10N("选中的明细,存在数据已检！"));
            if (allDetails.Any(x => x.BillId.HasValue))
                throw new ValidationException(L10N("选中的明细,存在数据需要填写巡检单！"));
            if (allDetails.Any(x => !x.IsReport))
                throw new ValidationException(L10N("选中的明细,存在数据没有报工！"));
        }

        /// <summary>
        /// Marks one detail inspected, saves it, then may add a fixture bill and a quality
        /// exception list, moves stock through SendToMES, and updates header totals and the work
        /// report.
        /// </summary>
        public virtual void SubmitDetail(GluePatrolInspDetail detail, bool isSubmitInsp = false)
        {
            // Repeats the defect and rework rules here because this overload can be called
            // directly without SubmitValidation.
            if (detail.InspectionResult == CYVIVO.Common.InspectionResult.Failed && detail.DefectCodes.IsNullOrEmpty())
                throw new ValidationException("不合格，缺陷必填");

			if (detail !=null && detail.GrassVolumeType == GrassVolumeType.Repair && detail.ProcessMode == ZENNOTIAProcessMode.ReleaseMachine)
			{
				if (detail.IsRework == null)
				{
					throw new ValidationException(L10nFormat("当草卷类型【{0}】、 处理方案【{1}】时，必须填写【是否返工返修】", detail.GrassVolumeType?.ToLabel(), detail.ProcessMode?.ToLabel()));
				}
			}

			// The inspection date uses the database clock taken from the detail's repository.
			var dateTime = ((EntityRepository)detail.GetRepository()).GetDbTime();
            detail.State = GluePatrolInspState.Inspected;
            detail.InspectDate = dateTime;
            detail.InspectorId = AppRuntime.IdentityId;
            // A failed row without ExceptionQty takes the summed quantity of its labels. For
            // example, LabelNo "A,B" with quantities 30 and 20 gives 50.
            if (detail.InspectionResult == CYVIVO.Common.InspectionResult.Failed && detail.ExceptionQty == null)
            {
                // A failed row needs label numbers to compute this sum.
                if (detail.LabelNo.IsNullOrEmpty()) throw new ValidationException(L10nFormat("数据异常，卷号[{0}]没有标签号数据。", detail.VolumeNoSortie));
                var labels = detail.LabelNo.Split(',');
                var inspectionQty = labels.SplitContains(splitLabels =>
                {
                    return Query<ItemLabel>().Where(p => splitLabels.Contains(p.Label)).Select(p => p.Qty).ToList();
                }).Sum(p => p.Qty);
                detail.ExceptionQty = inspectionQty;
            }

            // The detail is saved before the follow-up steps, which read its saved state and
            // links.
            RepositoryFactory.Save(detail);
			// A pullout flag adds a fixture bill for the whole header, not for this row alone.
			if (detail.IsPullout.GetValueOrDefault()) CreatePulloutBill(detail);
            //不合格且处理方案为空、返修或返线时开立质量异常清单
            if (detail.InspectionResult == CYVIVO.Common.InspectionResult.Failed
                && (detail.ProcessMode == null || detail.ProcessMode == ZENNOTIAProcessMode.RepairMachine || detail.ProcessMode == ZENNOTIAProcessMode.ReturnMachine)
                )
                CreateExceptionBill(detail.GluePatrolInsp, detail);

            //报工
            SendToMES(detail);

            // The batch path passes false here and calls SubmitInsp itself.
            if (isSubmitInsp) SubmitInsp(detail.GluePatrolInspId);
            // The work report is updated only when the row has both a WorkGuid and a result.
            if (!detail.WorkGuid.IsNullOrEmpty() && detail.InspectionResult.HasValue)
            {
                UpdateReportWorkData(detail.WorkGuid, detail.InspectionResult.Value);
            }

        }

        public virtual void UpdateReportWorkData(string workGuid, CYVIVO.Common.InspectionResult inspectionResult)
        {
            // Finds the work report detail by WorkGuid. With no match, nothing is updated.
            var detail = Query<LawnWorkReportDetail>()
                    .Where(p => p.WorkGuid == workGuid).FirstOrDefault();
            if (detail != null)
            {
                Resolve<WorkOrderReportController>().UpdateWorkOrderReport(detail, inspectionResult);
            }
        }


        /// <summary>
        /// Recomputes header totals from all its details and saves the header.
        /// </summary>
        public virtual void SubmitInsp(double inspId)
        {
            var data = GetById<GluePatrolInsp>(inspId);
            // Null exception quantities count as 0.
            data.ExceptionQty = data.DetailList.Sum(p => p.ExceptionQty.GetValueOrDefault());
            // Defect codes are merged without duplicates. For example, "3,5" and "5,7" give
            // "3,5,7".
            data.DefectCodes = string.Join(",", data.DetailList.SelectMany(p => p.DefectCodes.Split(',')).Distinct());
            // Lists, without duplicates, the sortie numbers of details flagged for OQC.
            data.OqcVolumeNoSorties = string.Join(",", data.DetailList.Where(p => p.IsOqc.GetValueOrDefault()).Select(p => p.VolumeNoSortie).Distinct());
            RepositoryFactory.Save(data);
        }

        private void CreatePulloutBill(GluePatrolInspDetail detail)
        {
            // Delegates to FixtureBillController with the header id.
            Resolve<FixtureBillController>().AddFixtureBill(detail.GluePatrolInspId);
        }

        /// <summary>
        /// 报工
        /// </summary>
        /// <param name="detail"></param>
        private void SendToMES(GluePatrolInspDetail detail)
        {
			// A result, a volume id and an existing volume are required even when the stock step
			// below is skipped.
			if (detail.InspectionResult == null) throw new ValidationException(L10N("请填写检验结果"));
			if (detail.VolumeId == null) throw new ValidationException(L10N("卷号段不能为空"));
			var volumeId = detail.VolumeId.Value;
			var volume = GetById<ProductionVolume>(volumeId);
			if (volume == null) throw new ValidationException(L10nFormat("没有找到Id为[{0}]的卷号段", volumeId));

			// Labels are written as Qualified unless the row failed and was not released to the
			// machine. For example, Failed with ReleaseMachine gives Qualified, while Failed with
			// RepairMachine gives Failed.
			var inspectionResult = CYVIVO.Common.InspectionResult.Qualified;
			if (detail.InspectionResult == CYVIVO.Common.InspectionResult.Failed && detail.ProcessMode != ZENNOTIAProcessMode.ReleaseMachine)
			{
				inspectionResult = CYVIVO.Common.InspectionResult.Failed;
			}

			var isOqc = detail.IsOqc.HasValue && detail.IsOqc.Value;
			// The storage and allocation step runs only when the row has both a parent label and
			// label numbers; otherwise the method ends here.
			if (!detail.ParentLabel.IsNullOrEmpty() && !detail.LabelNo.IsNullOrEmpty())
            {
                // Every label in the list must resolve; if none are found, the step stops with an
                // error.
                var barcodeList = detail.LabelNo.Split(',').ToList();
                var labelList = Query<ItemLabel>().Where(p => barcodeList.Contains(p.Label)).ToList();
                if (labelList.Count <= 0) throw new ValidationException(L10nFormat("标签号:[{0}]没有找到物料标签", detail.LabelNo));
                var masterData = Query<GluePatrolInsp>().Where(p => p.Id == detail.GluePatrolInspId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (masterData == null) throw new ValidationException(L10nFormat("没有找到Id:[{0}]的[背胶巡检单]", detail.GluePatrolInspId));
                if (masterData.ProductionNoteId == null || masterData.ProductionNoteId <= 0) throw new ValidationException(L10nFormat("背胶巡检单[{0}]没有关联生产通知单",
                    masterData.No));

				var productionNote = Query<ProductionNote>().Where(p => p.Id == masterData.ProductionNoteId.Value)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (productionNote == null) throw new ValidationException(L10nFormat("背胶巡检单[{0}]没有关联生产通知单", masterData.No));
                // The note must carry both a machine and a process.
                if (productionNote.MachineId == null || productionNote.MachineId <= 0) throw new ValidationException(L10nFormat("生产通知单[{0}]没有关联机台号", productionNote.No));
                if (productionNote.ProcessId == null || productionNote.ProcessId <= 0) throw new ValidationException(L10nFormat("生产通知单[{0}]没有关联工序", productionNote.No));
                //查找线边仓库
                var service = Resolve<GlueWarehouseController>();
                GlueWarehouse model = null;
                // The grass type starts from the volume and is then overridden by the sortie
                // prefix. For example, "Y12" gives Edge and "YC12" gives Abnormal.
                var grassVolumeType = volume.GrassVolumeType;
                if (detail.VolumeNoSortie.StartsWith("Y"))
                {
					grassVolumeType = GrassVolumeType.Edge;
					 if ( detail.VolumeNoSortie.StartsWith("YC"))//YC类型的草卷调整为【异常】
					 {
						grassVolumeType = GrassVolumeType.Abnormal;
					 }
                }

                // The line-side warehouse is chosen by grass type, raw result, the Glue business
                // type and the process mode.
                model = service.GetGlueWarehouse(grassVolumeType, detail.InspectionResult.Value, BusinessType.Glue, detail.ProcessMode);
                // A missing config, or one without warehouse or storage location, is an error. The
                // message includes the process mode only when one is set.
                if (model == null || model.WarehouseId <= 0 || model.StorageLocationId == null || model.StorageLocationId <= 0)
                {
                    if (detail.ProcessMode != null)
                        throw new ValidationException(L10nFormat("没有找到背胶工序线边仓数据,请检查以下配置：草卷类型[{0}]、业务类型[{1}]、检验结果[{2}]、处理方案[{3}]", grassVolumeType.ToLabel(), BusinessType.Glue.ToLabel(), detail.InspectionResult.ToLabel(), detail.ProcessMode.ToLabel()));
                    throw new ValidationException(L10nFormat("没有找到背胶工序线边仓数据,请检查以下配置：草卷类型[{0}]、业务类型[{1}]、检验结果[{2}]", grassVolumeType.ToLabel(), BusinessType.Glue.ToLabel(), detail.InspectionResult.ToLabel()));
                }

                // Copies the chosen warehouse config into a LinesideWarehouse for the allocation
                // calls.
                var line = new LinesideWarehouse();
                line.AllocateWarehouseId = model.AllocateWarehouseId;
                line.AllocateWarehouse = model.AllocateWarehouse;
                line.WarehouseId = model.WarehouseId;
                line.Warehouse = model.Warehouse;
                line.StorageLocationId = model.StorageLocationId;
                line.StorageLocation = model.StorageLocation;
                line.InspectionResult = model.InspectionResult;
                line.ProcessMode = model.ProcessMode;
                line.BusinessType = model.BusinessType;

                var evt = new ToStorageBarcodeInfoEvent();
                // 为了判断是否背胶中入库
                evt.ProductionNoteNo = productionNote.No;
                evt.ParentLabel = detail.ParentLabel;
                evt.BarcodeList = new List<string>();
                evt.BarcodeList.AddRange(barcodeList);
                evt.IsCreateAsn = true;
                evt.AutotCollectAsn = true;
                evt.WarehouseId = model.WarehouseId;
                evt.StorageLocationId = model.StorageLocationId.Value;
                // The event carries the raw result, while the labels above get the adjusted one.
                evt.InspectionResult = detail.InspectionResult.Value;
                evt.HandleScheme = detail.ProcessMode?.ToLabel();
                // The event uses the volume's own grass type, not the prefix-adjusted type used to
                // pick the warehouse.
                evt.GrassVolumeType = (int)volume.GrassVolumeType;
                evt.AsnSource = (int)ProcessSourceEnum.GlueInsp;
                var isFailed = detail.InspectionResult == CYVIVO.Common.InspectionResult.Failed;
                ZENNOTIAProcessMode? handleScheme = isFailed ? detail.ProcessMode : null;
                // An allocation is skipped for failed rows whose mode is empty, repair or return.
                // SubmitDetail opens a quality exception list for exactly these rows.
                var isCreateAllo = !(isFailed
                && (handleScheme == null
                || handleScheme == ZENNOTIAProcessMode.RepairMachine
                || handleScheme == ZENNOTIAProcessMode.ReturnMachine));
                // The label update, the storage event and the allocation share one scope.
                using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    // IsCustomerBill takes the nullable OQC flag while IsInspection takes it as a
                    // bool; HandleScheme is null for rows that did not fail.
                    DB.Update<ItemLabel>().Set(p => p.InspectionResult, inspectionResult)
                        .Set(p => p.IsCustomerBill, detail.IsOqc)
                        .Set(p => p.IsInspection, isOqc)
                        .Set(p => p.HandleScheme, handleScheme)
                        .Where(p => barcodeList.Contains(p.Label)).Execute();

					Resolve<IToStorageBarcode>().ToStorageByBarcodes(evt);

					if (isCreateAllo)
                    { 

                        // Any grass type other than New is moved as repair stock.
                        var onhand = volume.GrassVolumeType == GrassVolumeType.New ? OnhandMoveType.RawItemInNew : OnhandMoveType.RawItemInRepair;
                        var materialBillController = Resolve<MaterialBillController>();
                        // Partial or negligible-width reconditioning cuts use the one-step auto
                        // execute with the contract number. Other cuts create a finished-goods-in
                        // allocation.
                        if (volume.CutType.Belongs(CutType.PartReconditioning, CutType.NegligibleWidthReconditioning))
                        {
                            materialBillController.GluePatrolInspOneStepAutoExcute(masterData.ProductionNoteId.Value, barcodeList, detail.ParentLabel, line
                                , onhand, masterData.ContractNo, volume);
                        }
						else
                        {
                            materialBillController.CreatetFinInAllocateByBarcodes(masterData.ProductionNoteId.Value, barcodeList, detail.ParentLabel, line, onhand);
                          
						}
                    }

                    tran.Complete();
                }
            }
        }

		 /// <summary>
		 /// Sends selected details back to the warehouse for re-inspection. Each one gets a quality
		 /// exception list, an onhand state change and a direct allocation, and Andon alerts are
		 /// raised afterwards.
		 /// </summary>
		 public virtual void WhBackInsp(ExceptionSelectModel selectExcept)
		{
			 
			selectExcept.IsFromGlueInsp = true;
            // Details are chosen by the ids in SourceId. If none match, nothing happens.
            var details = Query<GluePatrolInspDetail>().Where(p => selectExcept.SourceId.Contains(p.Id)).ToList();
            if (!details.Any()) return;
            // The header of the first detail is used for every detail, so the selection is treated
            // as one header.
            var insp = details.FirstOrDefault().GluePatrolInsp;
            using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                foreach (var detail in details)
                {
                    // An unprocessed lawn detail on any row's labels rejects the whole batch
                    // before Complete.
                    var ret = Resolve<LawnController>().ValidateExistsLawnDetail(detail.LabelNo);
                    if (ret) throw new ValidationException(L10nFormat("草卷[{0}]存在未处理的质量异常清单，不允许提仓返检", detail.VolumeNoSortie));

                    // IsWhBackInsp is saved before CreateExceptionBill runs, because it makes that
                    // method compute the area from standard length times width.
                    detail.IsWhBackInsp = true;
                    RepositoryFactory.Save(detail);
                    CreateExceptionBill(insp, detail, selectExcept);

                    //修改条码库存状态,创建调拨
                    var labelList = detail.LabelNo.Split(
                        new[]
                        {
                            ","
                        },
                        StringSplitOptions.RemoveEmptyEntries).ToList();//卷份标签
					// Serial-state rows are matched on the label list with empty entries removed.
					var packLabelList = Query<PackingLabelSn>()
						.Where(s => labelList.Contains(s.Sn))
						.ToList(new EagerLoadOptions().LoadWithViewProperty());
                    var model = new InvAdjustParam();
                    // First throws when no serial-state row matches, so at least one must exist.
                    // The first row's storage location is used for all labels.
                    model.StorageLocationId = packLabelList.First().StorageLocationId.Value;
                    model.LabelList = new List<InvAdjustParamDtl>();
                    model.Remark = "背胶巡检提仓返检";
                    foreach (var item in packLabelList)
                    {
                        var detailModel = new InvAdjustParamDtl();
                        detailModel.ItemId = item.ItemId;
                        detailModel.LabelNo = item.Sn;
                        detailModel.Lot = item.Lot;
                        detailModel.Qty = item.Qty;
                        detailModel.ProjectNo = item.ProjectNo;
                        // Every label in the adjustment is set to the same fixed onhand state
                        // code.
                        detailModel.NewOnhandState = 20;
                        detailModel.TaskNo = item.TaskNo;
                        model.LabelList.Add(detailModel);
                    }

                    if (model.LabelList.Count > 0)
                        Resolve<IProcessOrderDetail>().SubmitInvAdjustOnhandState(model);


                    //创建调拨,会影响正常条码(比如背胶队调入调出)
                    Resolve<InventoryAllocateController>()
                        .CreateDirectAllocateBillByGluePatroll(
                            detail.LabelNo.Split(
                                new[]
                                {
                                    ","
                                },
                                StringSplitOptions.RemoveEmptyEntries).ToList(), "", selectExcept.WarehouseId,
                            detail.ParentLabel);
                    // After the direct allocation is created, the first undispatched inventory
                    // allocation for the parent label is closed.
                    var directData = this.Query<InventoryAllocate>().Where(p =>
                            p.PackageNo == detail.ParentLabel &&
                          p.AllocateState == AllocateState.UnDispatch)
                       .FirstOrDefault();

                    if (directData != null)
                    {
                        Resolve<InventoryAllocateController>()
                            .CloseInvAllocates(new List<double> { directData.Id });
                    }
                }

                // The alerts below run only after this scope completes.
                tran.Complete();
            }
            var invOrg = AppRuntime.InvOrg;
            // The header is reloaded with view properties so the alert text can read its note
            // fields.
            var master = this.Query<GluePatrolInsp>().Where(p => p.Id == insp.Id).ToList(new EagerLoadOptions().LoadWithViewProperty())?.FirstOrDefault();
            // Alerts run on a background task that is not awaited, and each detail yields one
            // Andon message.
            Task.Run(() => {
                foreach (var detail in details)
                {
                    string andonMessageContent = "";
                    andonMessageContent = andonMessageContent + "\n" + $"合同号：{master.ProductionNote?.ContractNo}";
                    andonMessageContent = andonMessageContent + "\n" + $"通知单号：{master.ProductionNote?.No}";
                    andonMessageContent = andonMessageContent + "\n" + $"机台：{detail.Line?.Name}";
                    andonMessageContent = andonMessageContent + "\n" + $"客户名称：{master.ProductionNote?.CustShortName}";
                    andonMessageContent = andonMessageContent + "\n" + $"产品编码：{detail.Item?.Code}";
                    andonMessageContent = andonMessageContent + "\n" + $"产品名称：{detail.Item?.Name}";
                    andonMessageContent = andonMessageContent + "\n" + $"卷号：{detail.Volume?.VolumeNo}";
                    andonMessageContent = andonMessageContent + "\n" + $"颜色：{detail.Volume?.Color}";
                    andonMessageContent = andonMessageContent + "\n" + $"针距：{detail.Volume?.StitchRate}";
                    andonMessageContent = andonMessageContent + "\n" + $"行距：{detail.Volume?.Gauge}";
                    Resolve<IAndonManage>().CreateAndonManageGluePatrolInsp(detail.GluePatrolInspId, "", andonMessageContent, invOrg);
                }
            });
        }

		/// <summary>
		/// 首次完成后，自动导入巡检单
		/// </summary>
		public virtual PatrolInspBill GetOrCreatePatrolBill(double detailId)
        {
			// Returns the detail's patrol bill, refreshing it while it is still open, or creates
			// one with pullout rows and links the detail to it.
			using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
			{
				// Touches UpdateDate first, using the application server clock.
				DB.Update<GluePatrolInspDetail>()
									.Where(p => p.Id == detailId)
						.Set(p => p.UpdateDate, DateTime.Now).Execute();

				var detail = Query<GluePatrolInspDetail>().Where(p => p.Id == detailId)
					.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
				if (detail == null) throw new ValidationException(L10N("没有找到Id为[{0}]的背胶巡检明细"));
				var insp = GetById<GluePatrolInsp>(detail.GluePatrolInspId, new EagerLoadOptions().LoadWithViewProperty());

				// The detail must carry an ItemId here; Value throws InvalidOperationException
				// when it is null.
				double product_id = detail.ItemId.Value;
				var product = GetById<Item>(product_id);
				if (product == null) throw new ValidationException(L10nFormat("没有找到Id为[{0}]的产品", product_id));

				PatrolInspBill bill = null;

				detail.GlueName = product.BackAdheWay; //产品的底背胶方式
				// Built as the volume's theory yarn cost as a double, a slash, then its base
				// cloth. For example, 1.5 and "120" give "1.5/120".
				detail.TheoryYarnCost=Convert.ToDouble(detail.Volume.TheoryYarnCost)+"/"+ detail.Volume.BaseCloth;//卷份的理论草丝比

				decimal baseClothNumber = default(decimal);
				var item = GetById<Item>(product_id);
				if (item != null) baseClothNumber = GetBaseClothSumQty(item.BaseCloth);

				var strBaseCloth = baseClothNumber.ToString();
				// An existing BaseCloth text is kept; only an empty one takes the product's summed
				// value.
				if (detail.BaseCloth.IsNullOrEmpty())
				{
					//取产品的底布克重之和
					detail.BaseCloth = strBaseCloth;
				}

				//若已经创建，直接跳出,更新巡检单
				if (detail.BillId != null)
				{
					// A bill that is Finished or Checked is returned as it is, without updates.
					bill = GetById<PatrolInspBill>(detail.BillId.Value);
					//若开立巡检单，则更新内容即可(除非巡检单已经检验，则也无须修改
					if (bill.InspectionStatus != CYVIVO.QMS.Common.InspectionStatus.Finished && bill.InspectionStatus != CYVIVO.QMS.Common.InspectionStatus.Checked)
					{
						#region 更新卷份数据
						//OrderState OrderFinishArea OrderFinishQty
						bill.OrderState = insp.OrderStatus;
						bill.OrderFinishArea = insp.OrderFinishArea;
						bill.OrderFinishQty = insp.OrderFinishQty;
						//LabelQty 物料条码数、一卷的条码数量//IsCustomerBill 是否抽送客户标识
						bill.LabelQty = detail.Volume.ProductionVolumeQty;
						bill.IsCustomerBill = detail.IsCustomerBill;
						bill.IsReport = detail.IsReport;//是否已经报工
						// Only the listed columns are written. GlueName and TheoryYarnCost are
						// taken from the bill's own loaded values.
						DB.Update<PatrolInspBill>()
						   .Set(P => P.OrderState, bill.OrderState)
						   .Set(P => P.OrderFinishArea, bill.OrderFinishArea)
						   .Set(P => P.OrderFinishQty, bill.OrderFinishQty)
						   .Set(P => P.GlueName, bill.GlueName)
						   .Set(P => P.TheoryYarnCost, bill.TheoryYarnCost)
						   .Set(P => P.LabelQty, bill.LabelQty)
						   .Set(P => P.IsCustomerBill, bill.IsCustomerBill)
						   .Set(P => P.IsReport, bill.IsReport)
						  .Where(P => P.Id == detail.BillId.Value).Execute();

						// The detail's recomputed glue name, yarn ratio and base cloth are written
						// to the detail row.
						DB.Update<GluePatrolInspDetail>()
							.Set(P => P.GlueName, detail.GlueName)
							  .Set(P => P.TheoryYarnCost, detail.TheoryYarnCost)
							  .Set(P => P.BaseCloth, detail.BaseCloth)
							  .Where(P => P.Id == detail.Id).Execute();
						#endregion
					}
					tran.Complete();
					// Returns before the coefficient and pullout checks, so those apply only when
					// a new bill is created.
					return bill;
				}

				//产品的底布
				if (!detail.ItemId.HasValue) throw new ValidationException(L10N("背胶巡检明细没有关联产品"));

				//物料底背编码必须在底背组合系数维护中能找到并取在该表对应的系数
				if (product.BaseClothCode.IsNullOrEmpty()) throw new ValidationException(L10nFormat("物料[{0}]的【行业属性】页签里【底布编码】为空", product.Code));
				// The product's base cloth code must exist in the coefficient table, and the
				// coefficient found there is stored on the bill and the detail.
				var model = Query<BottomBackCoef>().Where(p => p.Code == product.BaseClothCode).FirstOrDefault();
				if (model == null) throw new ValidationException(L10nFormat("【底背组合系数维护】中没有维护【底布编码】为【{0}】的数据", product.BaseClothCode));

				var service = Resolve<PatrolInspBillController>();

				//若之前未创建则生成，并写关联
				bill = new PatrolInspBill();
				bill.GenerateId();
				bill.PersistenceStatus = PersistenceStatus.New;
				// The bill number is generated with the detail type as its key, while headers use
				// the GluePatrolInsp type.
				bill.No = service.GetPatrolInspBillNo(typeof(GluePatrolInspDetail));
				bill.ProductionNoteId = insp.ProductionNoteId;
				bill.VolumeId = detail.VolumeId;
				bill.Qty = insp.ProductionNote.Qty;//任务数量
				bill.InspectionStatus = CYVIVO.QMS.Common.InspectionStatus.Created;
				bill.InspectionType = InspectionType.Glue;
				bill.BillType = PatrolBillType.Glue;
				// A missing shift falls back to the shift for the database time.
				bill.Shift = detail.Shift ?? Resolve<PatrolInspBillController>().GetShiftByDbTime();
				bill.Model = detail.ProductModel;
				bill.VolumeNoSortie = detail.VolumeNoSortie;
				bill.Coef = model.Coef;
				bill.IsReport = detail.IsReport;//是否已经报工
				// The header's silk cost is used when set; otherwise the note's silk cost is used.
				if (!insp.SilkCost.IsNullOrEmpty())
				{
					bill.SilkCost = insp.SilkCost;
				}//优先使用背胶巡检中维护的草丝放耗
				else
				{
					bill.SilkCost = insp.ProductionNote.SilkCost; //否则使用通知单的草丝放耗
				}
				bill.SilkWeight = insp.SilkWeight;//写入卷份草丝克重
				var gram = product.GramWeight;
				// The product's gram text replaces the header weight only when that weight is 0
				// and the MRP person is not the one excluded code.
				if (!gram.IsNullOrEmpty() &&insp.SilkWeight ==0m&& product.MrpPerson !="A07")
				{
					try
					{
						int sumvalue = 0;
						// '/' and '+' are turned into '&' so a single split works. For example,
						// "300/200+100" sums to 600.
						gram = gram.Replace('/', '&');
						gram = gram.Replace('+', '&');
						string[] tempvalues = gram.Split('&');
						foreach (var value in tempvalues)
						{
							// Any non-integer part throws; the empty catch then keeps the header
							// weight already set.
							sumvalue = sumvalue + Convert.ToInt32(value);
						}

						//产品的克重
						bill.SilkWeight = Convert.ToDecimal(sumvalue);

					}
					catch (Exception)
					{ 
					}

				}
				#region 更新巡检单卷份数据
				//OrderState OrderFinishArea OrderFinishQty
				bill.OrderState = insp.OrderStatus;
				bill.OrderFinishArea = insp.OrderFinishArea;
				bill.OrderFinishQty = insp.OrderFinishQty;
				//LabelQty 物料条码数、一卷的条码数量
				bill.LabelQty = detail.Volume.ProductionVolumeQty;
				#endregion

				var woList = detail.Volume.ProductionWorkOrderDtlList.Select(p => p.WorkOrder).ToList();
				// A volume without work orders cannot get a bill.
				if (!woList.Any()) throw new ValidationException(L10N("该卷号无工单信息"));
				bill.ItemId = woList.FirstOrDefault().ProductId;
				// Work order ids, not numbers, are joined here. For example, ids 7 and 9 give
				// "7,9".
				bill.WorkOrderNo = string.Join(",", woList.Select(p => p.Id));
				// The inspection mode is looked up by the text for normal or rework, depending on
				// the header type. If none is found, the bill's existing value is kept.
				var billmodel = service.GetInspectionMode(insp.InspType == GluePatrolInspType.Normal ? "正常" : "返工");
				bill.InspectionModeId = billmodel?.Id ?? bill.InspectionModeId;
				bill.WorkShopId = detail.WorkShopId;
				var user = GetById<Employee>(AppRuntime.IdentityId);
				// The work group comes from the current user's employee record, not from the
				// detail.
				bill.WorkGroupId = user?.WorkGroupId;
				bill.FactoryId = service.GetFactory()?.Id;
				bill.LineId = detail.LineId;
				bill.GlueDetailId = detail.Id;
				// The detail's process id is used as text and as an id. When it is null, both fall
				// back to the glue-patrol process.
				bill.Process = detail.ProcessId.ToString();
				bill.NewProcessId = detail.ProcessId;
				//若为空则取背胶工序
				if (bill.NewProcessId == null)
				{
					var process = Query<Process>().Where(p => p.PrimaryName == PrimaryName.GluePatrol).FirstOrDefault();
					bill.NewProcessId = process?.Id;
					bill.Process = process?.Id.ToString();
				}

				if (detail.VolumeId != null)
				{
					var volume = GetById<ProductionVolume>(detail.VolumeId.Value);
					bill.VolumeLong = volume.VolumeLong;
					bill.Width = volume.Width;
				}

				// Pullout rows are built before any save, so a missing standard or sample list
				// stops the bill.
				var list = this.BuildPullouts(bill, detail.ProductModel);

				detail.BillId = bill.Id;
				detail.BillNo = bill.No;
				detail.Coef = bill.Coef;
				// The detail's silk weight is replaced by its InsSilkWeight value.
				detail.SilkWeight = detail.InsSilkWeight;
				// Inspecting marks the row as linked to a bill; SubmitValidation rejects such rows
				// by their BillId.
				detail.State = GluePatrolInspState.Inspecting;

				// The bill, the detail and the pullout rows are saved in that order within the
				// same scope.
				RepositoryFactory.Save(bill);
				RepositoryFactory.Save(detail);
				RepositoryFactory.Save(list);
				tran.Complete();

				return bill;
			}
		}

        /// <summary>
        /// Builds one pullout row per sample position from the product model's pullout standard.
        /// </summary>
        private EntityList<PatrolInspPullout> BuildPullouts(PatrolInspBill bill, string productModel)
        {
            // A model without a standard stops the bill with a validation error.
            var standard = this.Query<PulloutStandard>().Where(p => p.Model == productModel).FirstOrDefault();
            if (standard == null)
                throw new ValidationException(L10nFormat("请维护产品型号[{0}]的拔脱力标准", productModel));
            var pulloutSamples = Query<PulloutSample>().ToList();
            // Samples are ordered by their index, which each row copies so the order is kept.
            pulloutSamples = pulloutSamples.OrderBy(f => f.GetIndex()).ToList();
            if (!pulloutSamples.Any()) throw new ValidationException(L10N("请维护拔脱力标准的取样位置"));
            EntityList<PatrolInspPullout> result = new EntityList<PatrolInspPullout>();
            pulloutSamples.ForEach(x =>
            {
                var model = new PatrolInspPullout();
                model.GenerateId();
                model.PatrolInspBillId = bill.Id;
                model.GlueMinLimit = standard.GlueMinLimit;
                model.GlueMaxLimit = standard.GlueMaxLimit;
                model.SampleLocation = x.SampleLocation;
                model.AvgJudge = true;
                model.SetIndex(x.GetIndex());
                // Single positions take the single limits; all other positions take the tufting
                // limits. Glue limits come from the standard for every row.
                if (x.StandardType == PulloutStandardType.Single)
                {
                    model.PulloutMinLimit = standard.SingleMinLimit;
                    model.PulloutMaxLimit = standard.SingleMaxLimit;
                }
                else
                {
                    model.PulloutMinLimit = standard.TuftingMinLimit;
                    model.PulloutMaxLimit = standard.TuftingMaxLimit;
                }

                result.Add(model);
            });
            return result;
        }

        /// <summary>
        /// 根据生产通知单Id查询对应的背胶巡检明细
        /// </summary>
        /// <returns></returns>
        public virtual GluePatrolInspDetail GetDetail(double noteId, double volumeId)
        {
            // Returns the first detail for the volume whose header belongs to the note, or null.
            return Query<GluePatrolInspDetail>().Where(p => p.VolumeId == volumeId && p.GluePatrolInsp.ProductionNoteId == noteId)
                .FirstOrDefault();
        }

        public virtual GluePatrolInspDetail GetDetailByParentIdAndVolume(double parentId, string volumeNo)
        {
            // Returns the first detail under the header with this sortie number, or null.
            return this.Query<GluePatrolInspDetail>()
                .Where(p => p.GluePatrolInspId == parentId && p.VolumeNoSortie == volumeNo)
                .FirstOrDefault();
        }

        /// <summary>
        /// 设置隐藏字段
        /// </summary>
        /// <param name="detail"></param>
        public virtual void SetDetailInfo(GluePatrolInspDetail detail)
        {
           
        }

        /// <summary>
        /// Builds the debug notice input from a detail reloaded with view properties.
        /// </summary>
        public virtual DebugNoticeCreateInfo GetDebugNoticeInfo(GluePatrolInspDetail bill)
        {
            var Process = Query<Process>().Where(p => p.PrimaryName == PrimaryName.GluePatrol).FirstOrDefault();

            var detail = GetById<GluePatrolInspDetail>(bill.Id, new EagerLoadOptions().LoadWithViewProperty());

            var model = new DebugNoticeCreateInfo();
            // The header needs a note, and the detail needs a work group and an inspector; Value
            // throws InvalidOperationException on any of them being null.
            model.ProductionNoteId = detail.GluePatrolInsp.ProductionNoteId.Value;
            model.ProductModel = detail.Model;
            model.VolumeNoSortie = detail.VolumeNoSortie;
            // The detail's process is used first, then the glue-patrol process; with neither,
            // ProcessIds stays unset.
            if (detail.ProcessId.HasValue)
            {
                model.ProcessIds = detail.ProcessId.ToString();
            }
            else if (Process != null)
            {
                model.ProcessIds = Process.Id.ToString();
            }
            if (detail.LineId.HasValue) model.WipResourceId = detail.LineId.Value;
            model.WorkGroupId = detail.WorkGroupId.Value;
            model.WorkShift = detail.Shift;
            model.InspectorId = detail.InspectorId.Value;
            // The inspection time is taken from the detail's CreateDate.
            model.Inspectime = detail.CreateDate;
            model.ExceptionQty = detail.ExceptionQty;
            model.PhDescription = detail.DefectDescription;
            model.DefectCodes = detail.DefectCodes;
            model.JoinCategoryDescriptions = detail.JoinDefectCategoryDesc;
            model.ItemId = detail.ItemId;
            model.SilkName = detail.SilkName;
            model.NoticeType = DebugNoticeType.Bill;
            model.BillType = PatrolBillType.Glue.ToLabel();
            return model;
        }


        public virtual void UpdateDebugStatus(double id, double? noticeId)
        {
            // Marks the detail as having a debug notice.
            DB.Update<GluePatrolInspDetail>().Set(p => p.IsDebugNotice, true).Where(p => p.Id == id).Execute();
        }


        /// <summary>
        /// Returns the header's silk cost, silk weight and base cloth weight, in the same shape
        /// that EditSilkWeight accepts.
        /// </summary>
        public virtual EditSilkWeightViewModel GetSilkWeightViewModel(double gluePatrolInspId)
        {
            var edit = new EditSilkWeightViewModel();
            var patrol = Query<GluePatrolInsp>().Where(p => p.Id == gluePatrolInspId).FirstOrDefault();
            if (patrol == null) throw new ValidationException(L10nFormat("没有找到Id[{0}]的背胶巡检", gluePatrolInspId));
            edit.SilkCost = patrol.SilkCost;
            edit.SilkWeight = patrol.SilkWeight;
            edit.BaseClothWeight = patrol.BaseClothWeight;
            return edit;
        }

        /// <summary>
        /// Flips IsCustomerSample on each selected header: true becomes false and false becomes
        /// true.
        /// </summary>
        public virtual void CustomerSample(List<double> idList)
        {
            var data = Query<GluePatrolInsp>().Where(p => idList.Contains(p.Id)).Select(p => new { Id = p.Id, Is_Customer_Sample = p.IsCustomerSample }).ToList();


            // Headers whose flag is null fall into neither list and stay unchanged.
            var sampleIds = data.Where(p => p.IsCustomerSample == true).Select(p => p.Id).ToList();
            var noSampleIds = data.Where(p => p.IsCustomerSample == false).Select(p => p.Id).ToList();

            using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Each update also checks the current value, so a row changed by someone else
                // since the read is not flipped back.
                DB.Update<GluePatrolInsp>().Set(p => p.IsCustomerSample, true)
                    .Where(p => noSampleIds.Contains(p.Id) && p.IsCustomerSample == false).Execute();
                DB.Update<GluePatrolInsp>().Set(p => p.IsCustomerSample, false)
                    .Where(p => sampleIds.Contains(p.Id) && p.IsCustomerSample == true).Execute();
                tran.Complete();
            }
        }

        /// <summary>
        /// 开立质量异常清单
        /// </summary>
        /// <param name="insp"></param>
        /// <param name="detail"></param>
        private void CreateExceptionBill(GluePatrolInsp insp, GluePatrolInspDetail detail, ExceptionSelectModel selectExcept = null)
        {
            // Builds the lawn quality exception input from a header and a detail and passes it to
            // LawnController.
            var model = new QualityExceptionLawnInfo();
            // The header must have a note; Value throws InvalidOperationException when it is null.
            model.ProductionNoteId = insp.ProductionNoteId.Value;
            model.SourceNo = insp.No;
            model.ProductionVolumeId = detail.VolumeId.GetValueOrDefault();
            model.ExceptionArea = detail.ExceptionQty.GetValueOrDefault();
            // For a warehouse back-inspection, the area is standard length times volume width. For
            // example, 25 and 4 give 100. A null or unparsable value gives 0.
            if (detail.IsWhBackInsp)
            {
                decimal number;
                decimal width;
                if (decimal.TryParse(detail.VolumeLongStd.ToString(),out number) && decimal.TryParse(detail.Volume?.Width.ToString(),out width))
                {
					model.ExceptionArea = number* width;

                }
                else
                {
                    model.ExceptionArea = decimal.Zero;
                }
            }
            model.ProductModel = detail.Model;
            model.SilkModel = detail.ProductModel;
            model.ParentLabel = detail.ParentLabel;
            model.LabelNo = detail.LabelNo;
            model.VolumeNoSortie = detail.VolumeNoSortie;
            model.IsFromGlueInsp = true;

            // The display description is preferred when present; otherwise the detail's own
            // description is used.
            var defectDescription = !detail.JoinDisplayDefectDesc.IsNullOrEmpty() ? detail.JoinDisplayDefectDesc : detail.DefectDescription;
            // A selection supplies its own defects and source type, and no process mode or
            // responsible person is copied in that case.
            if (selectExcept != null)
            {
                model.DefectIds = selectExcept.DefectIds;
                model.DefectDescription = selectExcept.DefectDescription;
                model.SourceType = (int)AnyNodeSourceTypeEnum.Penalty_InspSelect;

            }
            else
            {
                // Without a selection, the defects, process mode and, when set, the responsible
                // person come from the detail.
                model.DefectIds = detail.DefectCodes;
                model.DefectDescription = defectDescription;
                model.SourceType = (int)AnyNodeSourceTypeEnum.Penalty_GlueInsp;
                model.ProcessMode = detail.ProcessMode;
                if (detail.Responsible.IsNotEmpty())
                {
                    model.ProcessById = detail.Responsible;
                    model.ProcessByName = detail.JoinResponsible;
                }
            }
            model.ProductId = detail.ItemId;
            model.SilkName = detail.SilkName;

            // The process name is taken from the glue-patrol process.
            model.ProcessName = Query<Process>().Where(p => p.PrimaryName == PrimaryName.GluePatrol).FirstOrDefault()?.Name;
            model.WorkGuid = detail.WorkGuid;
            model.ActualMachineId = detail.LineId;

            // The grass type is passed as its integer value only when the detail has one.
            if (detail.GrassVolumeType.HasValue)
            {
                var temptype = detail.GrassVolumeType.Value;
                model.GrassVolumeType = (int)temptype;
            }
            Resolve<LawnController>().CreateLawnDetail(model);
        }


        /// <summary>
        /// 更新良品工序
        /// </summary>
        /// <param name="sourceNo"></param>
        /// <param name="volumeSortie"></param>
        /// <param name="processMode"></param>
        /// <param name="processByIds"></param>
        /// <param name="processByNames"></param>
        public virtual void UpdateProcessMode(string sourceNo, string volumeSortie, ZENNOTIAProcessMode? processMode, string processByIds, string processByNames)
        {
            // The detail is found by header number and sortie number. When none is found, the
            // method returns silently.
            var detail = CYVIVO.Domain.DB.Query<GluePatrolInspDetail>()
                .Where(p => p.GluePatrolInsp.No == sourceNo && p.VolumeNoSortie == volumeSortie).FirstOrDefault();
            if (detail == null) return;
            using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                DB.Update<GluePatrolInspDetail>().Set(p => p.ProcessMode, processMode)
                    .Set(p => p.Responsible, processByIds)
                    .Set(p => p.JoinResponsible, processByNames)
                    .Where(p => p.Id == detail.Id)
                    .Execute();

                // The linked patrol bill receives the same mode and responsible values, in the
                // same scope.
                DB.Update<PatrolInspBill>().Set(p => p.ProcessMode, processMode)
                        .Set(p => p.Responsible, processByIds)
                        .Set(p => p.JoinResponsible, processByNames)
                    .Where(p => p.Id == detail.BillId)
                    .Execute();
                tran.Complete();
            }
        }

        /// <summary>
        /// 取消抽检
        /// </summary>
        /// <param name="billId"></param>
        public virtual void GlueDetailCancelOqc(double billId)
        {
            // Clears the OQC flag of one detail. What else it does depends on the warehouse code
            // of the parent label's serial state.
            var dateTime = this.GetRepository<GluePatrolInspDetail>().GetDbTime();

            var detail = Query<GluePatrolInspDetail>().Where(p => p.Id == billId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (detail == null) throw new ValidationException(L10N("选中的明细不存在！"));
            // The serial state is found through the packing label's PackageNo equal to the
            // detail's parent label.
            var pkgsn = Query<PackingLabelSn>().Where(p => p.PackingLabel.PackageNo == detail.ParentLabel)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            if (pkgsn == null) throw new ValidationException(L10N("选中的标签号不存在序列号状态表！"));
            var warehouseCode = pkgsn.WarehouseCode;
            // Only four warehouse codes are allowed; any other code stops the operation.
            if (warehouseCode != "Z115" && warehouseCode != "P203" && warehouseCode != "J003" && warehouseCode != "Z105")
                throw new ValidationException(L10N("不在指定库位，无法取消抽检！"));
            // For three of the codes, the OQC flags on the packing label extensions, item labels
            // and the detail are cleared in one scope.
            if (warehouseCode == "Z115" || warehouseCode == "P203" || warehouseCode == "J003")
            {

                //卷份标签
                var pkgList = Query<PackingLabelEx>().Where(p => p.PackageNo == detail.ParentLabel).ToList();
                //条码标签
                var labelList = Query<ItemLabel>().Where(p => p.ParentLabel == detail.ParentLabel).ToList();
                using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    DB.Update<GluePatrolInspDetail>()
                                        .Where(p => p.Id == billId)
                            .Set(p => p.UpdateDate, dateTime).Execute();

                    if (pkgList.Count > 0)
                    {
                        var packLabelIdList = pkgList.Select(p => p.Id).Distinct().ToList();

                        DB.Update<PackingLabelEx>().Where(p => packLabelIdList.Contains(p.Id))
							.Set(p => p.IsOqcInsp, false)
							.Execute();
                    }
                    if (labelList.Count > 0)
                    {
                        var itemLabelIdList = labelList.Select(p => p.Id).Distinct().ToList();
                        DB.Update<ItemLabel>().Where(p => itemLabelIdList.Contains(p.Id))
                            .Set(p => p.IsInspection, false).Execute();
                    }

                    DB.Update<GluePatrolInspDetail>()
                        .Where(p => p.Id == billId)
                        .Set(p => p.IsOqc, false).Execute();
                    tran.Complete();
                }
            }

            // For the remaining code, cancelling depends on the parent label's finished-goods-in
            // allocations.
            if (warehouseCode == "Z105")
            {
                var directData = this.Query<FinInAllocate>().Where(p =>
                    p.PackageNo == detail.ParentLabel).ToList();

                if (directData.Count>0)
                {
                    var FinInAllocateIdList = directData.Select(p => p.Id).Distinct().ToList();

                  // Only dispatched allocations with the fixed transaction name are closed.
                  var data=this.Query<FinInAllocate>().Where(p =>
               FinInAllocateIdList.Contains(p.Id)
                     && p.Transaction.Name == "出库放卷"
                    && p.AllocateState == AllocateState.Dispatched).ToList();
               

                    // If allocations exist but none match, cancelling is refused. If the parent
                    // label has no allocations at all, nothing happens and IsOqc stays set.
                    if (data.Count>0)
                    {

                        using (var tran = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                        {
                            // The matching allocations are closed and the detail's IsOqc is
                            // cleared in the same scope.
                            var idList = data.Select(p => p.Id).Distinct().ToList();
                            //调拨关闭
                            Resolve<InventoryAllocateController>()
                           .CloseInvAllocates(idList);
                            //这里可以涉及调拨单/标签的，原则上应该只会有一个，但是为了兼容
                            DB.Update<GluePatrolInspDetail>()
                                .Where(p => p.Id == billId)
                                .Set(p => p.IsOqc, false).Execute();
                            tran.Complete(); 
                        }
                    }
                    else
                    {
                        //表示调拨单已经执行的，目前台账没有创建的，都不需要处理
                        throw new ValidationException(L10N("当前草卷已创建出货检验单，无法取消抽检标识！"));
                    }
                }

            
            }
        }
    }
}
