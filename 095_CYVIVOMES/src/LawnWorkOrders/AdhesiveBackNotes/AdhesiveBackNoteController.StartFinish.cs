/*
 * Handles adhesive backing production notes: starting and finishing them, creating their item
 * labels, recalculating a lawn work report's totals, sending last-process labels to storage, and
 * building shift work-hour declarations. Starting moves a note to Producing and creates an
 * open/complete record through ProductionNoteController. Finishing requires Producing, then sets
 * Finish and the finish date, updates that record and closes the glue patrol inspection. The shift
 * logic uses a 07:00–19:00 day shift and a 19:00–07:00 night shift.
 */
namespace CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Common;
    using CYVIVO.Common.Configs;
    using CYVIVO.Common.NumberRules;
    using CYVIVO.CSM;
    using CYVIVO.CSM.Customers;
    using CYVIVO.EventMessages;
    using CYVIVO.EventMessages.Inspection;
    using CYVIVO.EventMessages.MES.DispatchTasks;
    using CYVIVO.EventMessages.PQC;
    using CYVIVO.Items;
    using CYVIVO.MES.ProductionDesigns;
    using CYVIVO.MES.ProductionNotes;
    using CYVIVO.MES.ProductionNotes.Datas;
    using CYVIVO.MES.ProductionNotes.Enum;
    using CYVIVO.MES.SilkWorkOrders;
    using CYVIVO.MES.SilkWorkOrders.Datas;
    using CYVIVO.MES.WorkOrders;
    using CYVIVO.Packages;
    using CYVIVO.Packages.ItemLabels;
    using CYVIVO.Packages.ItemLabels.Configs;
    using CYVIVO.Rbac;
    using CYVIVO.Resources.Employees;
    using CYVIVO.Tech.Processs;
    using CYVIVO.Diagnostics;
    using CYVIVO.Data;
    using CYVIVO.MES.LawnWorkReports;
    using CYVIVO.ZENNOTIA.BaseData.Enums;

    #region Controller

    public partial class AdhesiveBackNoteController : DomainController
    {
		/// <summary>
		/// 更新园网生产报工单
		/// </summary>
		/// <param name="lawnWorkReportId">生产报工单Id</param>
		public virtual void UpdateLawnWorkReport(double lawnWorkReportId)
		{
			// All detail rows of the report are summed; when there are none, the report row is not
			// updated, so its old totals stay as they were.
			var details = Query<LawnWorkReportDetail>().Where(p => p.LawnWorkReportId == lawnWorkReportId).ToList();
			if (details.Count > 0)
			{
				//理论报工数量
				var theoryReportQty = details.Sum(p => p.TheoryReportQty);
				//实际生产面积
				var actualReportArea = details.Sum(p => p.Area);

				// Pass and NG quantities both sum TheoryFinishArea. Details without an inspection
				// result count toward neither. For example, three details with areas 10, 20 and 5,
				// judged pass, fail and none, give PassQty 10 and NgQty 20, while ActualReportArea
				// sums Area over all three.
				decimal qualifiedQty = 0;
				var passDetails = details.Where(p => p.InspectionResult.HasValue && p.InspectionResult.Value == InspectionResult.合格).ToList();
				if (passDetails.Count > 0)
					qualifiedQty = passDetails.Sum(p => p.TheoryFinishArea);

				decimal unqualifiedQty = 0;
				var unqualifiedDetails = details.Where(p => p.InspectionResult.HasValue && p.InspectionResult.Value == InspectionResult.不合格).ToList();
				if (unqualifiedDetails.Count > 0)
					unqualifiedQty = unqualifiedDetails.Sum(p => p.TheoryFinishArea);

				//更新报工单
				DB.Update<LawnWorkReport>().Set(p => p.TheoryReportQty, theoryReportQty).Set(p => p.ActualReportArea, actualReportArea).Set(p => p.PassQty, qualifiedQty).Set(p => p.NgQty, unqualifiedQty).Where(p => p.Id == lawnWorkReportId).Execute();
			}
		}


		/// <summary>
		/// 产品入库
		/// </summary>
		/// <param name="workOrderId"></param>
		/// <param name="itemLabel"></param>
		public virtual void ProductStorage(double workOrderId, ItemLabel itemLabel)
        {
            // The last process of the work order's routing is the one with the highest Index.
            var workOrder = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(workOrderId);
            var workOrderRoutingProcess = workOrder.RoutingProcessList.OrderByDescending(p => p.Index).FirstOrDefault();
            // Only a label produced at that final process triggers storage; labels from earlier
            // processes return without any effect.
            if (workOrderRoutingProcess.ProcessId == itemLabel.ProcessId)
            {
                // CollectionDate uses the application server's local clock, whereas the note and
                // label dates in this class come from GetDbTime.
                var lastItemLabelStoageEvent = new ToStorageBarcodeEvent()
                {
                    WorkOrderId = workOrderId,
                    Barcode = itemLabel.Label,
                    Qty = itemLabel.Qty,
                    CollectionDate = System.DateTime.Now,
                    ParentNo = itemLabel.ParentLabel
                };
                //入库
                AppRuntime.Service.Resolve<IToStorageBarcode>().ToStorageBarcode(lastItemLabelStoageEvent);
            }
        }

        #region 背胶条码生产
        /// <summary>
        /// 创建背胶条码
        /// </summary>
        /// <param name="silkWOProdNote">生产通知单</param>
        /// <param name="data">数据</param>
        /// <returns>条码</returns>
        private ItemLabel CreateItemLabel(SilkWOProdNote silkWOProdNote, SubmitLabelData data)
        {
            //获取生成配置
            var config = ConfigService.GetConfig<ItemLabelNoConfigValue>(new ItemLabelNoConfig(), typeof(ItemLabel));
            // Label creation stops with a validation error when no label number configuration or
            // barcode rule is found, so no label row is saved.
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到物料标签标签号生成规则,请检查规则配置".L10N());

            var itemLabel = new ItemLabel();
            // One number is generated from the configured number rule, and the first one is used
            // as the label text.
            itemLabel.Label = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRuleId.Value, 1).FirstOrDefault();
            itemLabel.BusinessType = data.BusinessType;
            itemLabel.ContractNo = silkWOProdNote.WorkOrder.ContractNo;
            itemLabel.ProductionNoteNo = silkWOProdNote.ProductionNote.No;
            itemLabel.WorkOrderId = silkWOProdNote.WorkOrderId;
            itemLabel.ItemId = silkWOProdNote.WorkOrder.ProductId;
            itemLabel.ItemGroupId = silkWOProdNote.WorkOrder.Product.ItemGroupId;
            itemLabel.Specification = silkWOProdNote.WorkOrder.Product.SpecificationModel;
            itemLabel.MachineId = silkWOProdNote.ProductionNote.MachineId;
            // The work group comes from the Employee record of the current identity and stays null
            // if there is no such employee.
            itemLabel.WorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId;
            itemLabel.WorkShift = data.WorkShift;
            itemLabel.ProcessId = silkWOProdNote.ProductionNote.ProcessId;
            itemLabel.Lot = data.OnhandLot;
            itemLabel.ProductBatch = data.ProductBatch;
            itemLabel.UnitId = silkWOProdNote.WorkOrder.Product.UnitId;
            // VolumeQty from the submitted data is cast to decimal to fit the label field.
            itemLabel.VolumeQty = (decimal)data.VolumeQty;
            itemLabel.FixtureType = data.FixtureType;
            itemLabel.IngotCylinderType = data.IngotCylinderType;
            itemLabel.PartitionType = data.PartitionType;
            itemLabel.LayerQty = data.LayerQty;
            itemLabel.TareWeight = data.TareWeight;
            itemLabel.SaleOrderNo = silkWOProdNote.WorkOrder.SaleOrderNo;
            itemLabel.SaleOrderLineNo = silkWOProdNote.WorkOrder.SaleOrderLineNo;
            // The production date is taken from the database clock, so it does not depend on the
            // application server's time.
            itemLabel.ProductionDate = RepositoryFactory.Find<ItemLabel>().GetDbTime();
            itemLabel.ColorMasterBatch = silkWOProdNote.ProductionNote.ColorMasterBatch;
            itemLabel.IsInspection = false;
            itemLabel.IsReproduction = false;

            // The factory is read from the note's machine, so the production note must have its
            // Machine loaded.
            itemLabel.FactoryId = silkWOProdNote.ProductionNote.Machine.FactoryId;



            // The new label starts with a zero quantity and is saved before it is returned, so the
            // caller gets a persisted label.
            itemLabel.Qty = 0M;
            RepositoryFactory.Save(itemLabel);

            return itemLabel;
        }
        #endregion

        #region 生产通知单
        /// <summary>
		/// 开工
		/// </summary>
		/// <param name="productionNoteId">生产通知单Id</param>
		public virtual void StartAdhesiveBackNote(double productionNoteId)
        {
            // View properties are eager loaded so that No, State and MachineId are available for
            // the checks and messages below.
            var productionNote = Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productionNote == null)
            {
                throw new ValidationException("没有找到Id[{0}]的生产通知单".L10nFormat(productionNoteId));
            }
            // A production note cannot be started without a positive machine id.
            if (productionNote.MachineId == null || productionNote.MachineId <= 0)
            {
                throw new ValidationException("生产通知单[{0}]没有【机台号】，无法进行开工操作".L10nFormat(productionNote.No));
            }

            //更新生产通知单状态
            if (productionNote.State == ProdNoteState.Sended || (productionNote.State == ProdNoteState.Suspend && productionNote.HelpState.HasValue && productionNote.HelpState.Value == ProdNoteState.Producing))
            {
                //更新生产通知单状态
               ProdNoteState? null1= null;
                // HelpState is cleared when the note enters Producing, so the state remembered
                // while it was suspended does not carry over. The state is written before the
                // open/complete record is created.
                DB.Update<ProductionNote>()
                      .Set(p => p.State, ProdNoteState.Producing)
                      .Set(p => p.HelpState,null1)
                      .Where(p => p.Id == productionNote.Id)
                      .Execute();

                //生成开完工记录
                AppRuntime.Service.Resolve<ProductionNoteController>().CreateOpenCompleteRecord(productionNoteId);
            }
            else
            {
                // Every other state, including Producing, Finish and Close, is rejected here. A
                // second start call therefore fails instead of creating a duplicate record.
                throw new ValidationException("生产通知单[{0}]的状态是[{1}]，无法进行开工操作".L10nFormat(productionNote.No, productionNote.State.ToLabel()));
            }
        }


		/// <summary>
		/// 完工
		/// </summary>
		/// <param name="productionNoteId">生产通知单Id</param>
		public virtual void FinishAdhesiveBackNote(double productionNoteId)
        {
            List<WoReportDetailEvent> teleFinishiEvents = new List<WoReportDetailEvent>();
            //获取生产通知单
            var productionNote = Query<ProductionNote>().Where(p => p.Id == productionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (productionNote == null)
            {
                throw new ValidationException("没有找到Id[{0}]的生产通知单".L10nFormat(productionNoteId));
            }

            //生产通知单状态
            if (productionNote.State != ProdNoteState.Producing)
            {
                // Only a note in Producing can be finished, so Sended and Suspend notes are
                // rejected here as well.
                throw new ValidationException("生产通知单[{0}]的状态是【生产中】时，才能进行完工操作！(当前状态:【{1}】)".L10nFormat(productionNote.No, productionNote.State.ToLabel()));
            }
            if (productionNote.State == ProdNoteState.Finish || productionNote.State == ProdNoteState.Close)
            {
                throw new ValidationException("生产通知单[{0}]的状态是[{1}]，无法进行完工操作".L10nFormat(productionNote.No, productionNote.State.ToLabel()));
            }

            //更新生产通知单
            var now = RepositoryFactory.Find<ProductionNote>().GetDbTime();
            //更新生产通知单状态
            DB.Update<ProductionNote>()
                .Where(p => p.Id == productionNote.Id)
                .Set(p => p.State, ProdNoteState.Finish)
                .Set(p => p.FinishDate, now)
                .Execute();

            //更新开完工记录
            AppRuntime.Service.Resolve<ProductionNoteController>().UpdateOpenCompleteRecord(productionNoteId);

            //完成背胶巡检
            AppRuntime.Service.Resolve<IGluePatrolInsp>().FinishGluePatrolInsp(productionNoteId);
        }
        #endregion

        #region 背胶工时申报
        /// <summary>
        /// 获取背胶工序当前时间的工作班次申报班次记录
        /// </summary>
        /// <returns></returns>
        public virtual AdhesiveWorkHour GetAdhesiveWorkHour()
        {
            // The adhesive process is looked up by its exact name, so renaming that process makes
            // this method fail.
            var process = Query<Process>().Where(p => p.Name == "背胶").FirstOrDefault();
            if (process == null) throw new ValidationException("请维护背胶工序".L10N());
            // now comes from the database clock and decides the shift, while date starts from the
            // application server's local date.
            var now = RepositoryFactory.Find<AdhesiveWorkHour>().GetDbTime();
            //创建申报班次
            var workHour = new AdhesiveWorkHour();
            //工序
            workHour.ProcessId = process.Id;
            //获取当前班次
            WorkShift shift = WorkShift.白;
            var date = System.DateTime.Today;
            // Hours before 07:00 belong to the previous day's night shift, so the date moves back
            // one day. For example, 03:00 on day D gives the night shift of D-1, 10:00 gives the
            // day shift of D, and 20:00 gives the night shift of D.
            if (now.Hour < 7) date = date.AddDays(-1);
            if (now.Hour >= 7 && now.Hour < 19) shift = WorkShift.白;
            else shift = WorkShift.夜;
            // The returned declaration has a fixed 12 total hours and no machine. It is not saved
            // here.
            workHour.WorkShift = shift;
            //日期
            workHour.Date = date;
            //总工时
            workHour.TotalHour = 12;

            return workHour;
        }
        /// <summary>
        /// 获取该日期、班次、机台号和工序的工时申报明细（不含返工）
        /// </summary>
        /// <param name="date">日期</param>
        /// <param name="shift">班次</param>
        /// <param name="machineId">机台号</param>
        /// <param name="processId">工序</param>
        /// <returns></returns>
        public virtual EntityList<AdhesiveWorkHourDetail> GetZENNOTIAAdhesiveWorkHourDetails(System.DateTime date, WorkShift shift, double machineId, double processId)
        {
            // Only machineId and processId are checked for zero, and a zero in either stops the
            // query with a validation error.
            if (machineId == 0 || processId == 0) throw new ValidationException("工序、日期、班次、机台号不可为空".L10N());
            //根据班次，算出申报班次对应的开完工记录班次时间范围
            System.DateTime beginTime = date;
            System.DateTime endTime = date;
            if (shift == WorkShift.白)
            {
                beginTime = date.AddHours(7);
                endTime = date.AddHours(19);
            }
            else if (shift == WorkShift.夜)
            {
                beginTime = date.AddHours(19);
                endTime = date.AddHours(31);
            }

            var details = new EntityList<AdhesiveWorkHourDetail>();
            //判断申报记录表中该申报记录
            var workHour = Query<AdhesiveWorkHour>().Where(p => p.Date == date && p.WorkShift == shift && p.MachineId == machineId && p.ProcessId == processId).FirstOrDefault();

            // With no declaration header for this date, shift, machine and process, an empty list
            // is returned. Otherwise, details whose production note is of Rework type are left
            // out.
            if (workHour != null)
            {
                //从申报单明细表中获取该申报记下
                details = Query<AdhesiveWorkHourDetail>().Where(p => p.AdhesiveWorkHourId == workHour.Id && p.ProductionNote.ProductionType != ProductionType.Rework).ToList(new EagerLoadOptions().LoadWithViewProperty());
            }

            return details;
        }
        #endregion
    }
    #endregion
}
