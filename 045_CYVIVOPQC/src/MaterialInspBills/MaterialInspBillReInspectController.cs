/*
 * Builds or refreshes the re-inspection detail rows of a material inspection bill inside one
 * database transaction. GetMaterialReInspectDetails first touches the bill's update date, reloads
 * it, and either returns the existing details (values cleared where nothing was measured) or
 * rebuilds them. A rebuild looks up the latest item and model standard versions
 * (SetInitStandardVer) and turns their standard items into details (BuildDetails → CreateDetail →
 * GeneralMaterialInspBillDetail). It then checks the result against the bill's process or
 * work-order processes (CheckDetail), gives every non-appearance detail one empty test value, and
 * saves the bill. Validation failures are raised as ValidationException with localized messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.PQC.Common;
using CYVIVO.QMS.Standards;
using CYVIVO.Services;
using CYVIVO.QMS.Common;
using CYVIVO.Utils;
using CYVIVO.EventMessages.PatrolInspBills;
using CYVIVO.Tech.Processs;
using CYVIVO.Common;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.PQC.MaterialInspBills.Enum;
 
namespace CYVIVO.PQC.MaterialInspBills
{
    /// <summary>
    ///     复检单控制器
    /// </summary>
    public class MaterialInspBillReInspectController : BillController
    {
        #region 复检
        /// <summary>
        ///     获取复制单据时,获取标准,明细,值
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual MaterialInspBill GetMaterialReInspectDetails(MaterialInspBill bill)
        {

            // Everything below, from the update-date write to the final save, runs in this scope;
            // tsc.Complete is only reached on the rebuild path.
            using (var tsc = DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName))
            {
                //锁定  当前单据 单据更新时间
                DB.Update<MaterialInspBill>().Where(p => p.Id == bill.Id).Set(p => p.UpdateDate, DateTime.Now).Execute();//锁表相关
                // The bill is reloaded after the update so the rest works on the stored state, not
                // on the caller's object; only Process and ProcessId are taken from the argument.
                MaterialInspBill detailsReturn = GetById<MaterialInspBill>(bill.Id);
                // Existing details are reused only when some standard is already linked and at
                // least one detail exists; otherwise the method falls through to a full rebuild.
                if (detailsReturn.ItemStandardId != null || detailsReturn.CategoryStandardId != null || detailsReturn.ModelStandardId != null)
                {
                    if (detailsReturn.ReDetailList.Count > 0)
                    {
                        ClearValue(detailsReturn);
                        // A bill that is not Open keeps its details and returns early; an Open
                        // bill has its details thrown away and regenerated below.
                        if (detailsReturn.InspectionState != InspectionState.Open)
                        {
                            return detailsReturn;
                        }
                    }
                }
                // Throws if neither an item nor a model standard exists for the bill's inspection
                // type, so no details are built in that case.
                SetInitStandardVer(detailsReturn);
                detailsReturn.Process = bill.Process;
                List<MaterialReInspectDetail> detailList = this.BuildDetails(detailsReturn, bill.ProcessId);
                // Old details are removed before the new ones are added, so the bill never holds
                // both sets.
                detailsReturn.ReDetailList.Clear();
                detailsReturn.ReDetailList.AddRange(detailList);
                // A count of 1 gives each non-appearance detail exactly one empty test value.
                this.DealDtlsAndBuildValList(detailsReturn, 1);
                RepositoryFactory.Save(detailsReturn);
                tsc.Complete();
                return detailsReturn;
            }
        }

        /// <summary>
        ///     处理明细是否适用,是否是外观检查,且合格,需要给样本
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="qty"></param>
        private void DealDtlsAndBuildValList(MaterialInspBill bill, int qty)
        {
            // IsEnable is set to mirror IsSuitable for every detail, including appearance ones;
            // only the value creation below is skipped for appearance checks.
            foreach (var dtl in bill.ReDetailList) {
                if (dtl.IsSuitable)
                    dtl.IsEnable = true;
                if (!dtl.IsSuitable)
                    dtl.IsEnable = false;
                if (dtl.CheckTag == CheckTag.Apearance)
                    continue;
                dtl.ReValueList.AddRange(BuildPqcValues(qty));
            }
        }

        /// <summary>
        ///     根据样本数量创建SampleValues
        /// </summary>
        /// <param name="num">样本数量</param>
        /// <returns></returns>
        public virtual EntityList<MaterialReInspVal> BuildPqcValues(int num)
        {
            // Returns an empty list when num is zero or negative, because the loop body never
            // runs.
            var values = new EntityList<MaterialReInspVal>();
            for (var i = 0; i < num; i++)
            {
                values.Add(new MaterialReInspVal());
            }
            return values;
        }

        /// <summary>
        ///  生成检验单明细
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual List<MaterialReInspectDetail> BuildDetails(MaterialInspBill bill, double processId)
        {
            // Both flags are fixed to false, so the standard detail lookup is always made without
            // first-article and send-feel variants.
            bool isRequiredFAI = false;
            bool isSendFeel = false;
            
            // Only the single process passed in is used as the allowed process list, so
            // CreateDetail always filters by it.
            var processIdList = new List<double>() { processId };
            IList<InspectionStandardDetailBase> itemDetails = this.GetStandardDetails(bill,isSendFeel,isRequiredFAI);
            
            // The empty-standard error is raised here only when the bill has an item; with no item
            // an empty list goes on to CheckDetail.
            if (bill.Item != null && itemDetails.Count < 1)
            {
                throw new ValidationException("{0}单据{1}产品未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name));
            }
            List<MaterialReInspectDetail> details = this.CreateDetail(itemDetails, processIdList, bill);
            // CheckDetail may throw, which aborts the caller's transaction before anything is
            // saved.
            CheckDetail(details, processId, bill);

            foreach (var dtl in details)
            {
                if (dtl.IsSuitable)
                   dtl.IsEnable = true;
                if (!dtl.IsSuitable)
                   dtl.IsEnable = false;
            }
            return details;
        }

        /// <summary>
        /// Validates the generated details: with none it throws a message naming the process,
        /// inspection mode or item, whichever is available; with some but no named process it
        /// requires at least one detail to match a process of the bill's work orders.
        /// </summary>
        public virtual void CheckDetail(List<MaterialReInspectDetail> detailList,double processId, MaterialInspBill bill)
        {
            var process = RF.GetById<Process>(processId);
            string processName = process?.Name;
            if (detailList.Count < 1)
            {
                if (bill.Process != null)
                {
                    throw new ValidationException(
                        "{0}单据 {1}产品 工序:{2} 均未找到检验项目，至少要维护一个工序的检验项目，请检查".L10nFormat(bill.No, bill.Item.Name,
                            processName));
                }
                // Reached when bill.Process is null but the process id still resolves to a named
                // process.
                if (!string.IsNullOrWhiteSpace(processName))
                    throw new ValidationException(
                        "{0}单据 {1}产品 工序:{2} 均未找到检验项目，至少要维护一个工序的检验项目，请检查".L10nFormat(bill.No, bill.Item.Name, processName));
                if (bill.Item != null && bill.InspectionMode != null)
                    throw new ValidationException("{0}单据 {1}产品 {2}检验方式未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name, bill.InspectionMode.Name));
                // When the bill has no item and no process name, an empty detail list passes
                // without an exception.
                if (bill.Item != null)
                    throw new ValidationException("{0}单据 {1}产品未找到检验项目，请检查".L10N().FormatArgs(bill.No, bill.Item.Name));
            }
            else if (detailList.Count > 0 && (string.IsNullOrEmpty(processName) || string.IsNullOrWhiteSpace(processName)))
            {
                List<double> workOrderIdList = new List<double>();
                string[] workOrderNoArr = bill.WorkOrderNo.Split(',');
                foreach (var workOrderNo in workOrderNoArr)
                    workOrderIdList.Add(Convert.ToDouble(workOrderNo));

                List<double> processIds = AppRuntime.Service.Resolve<IPatrolInspBillEvent>().GetProcessList(workOrderIdList);//获取工单下所有工序ID

                if (processIds.Count > 0)
                {
                    EntityList<Process> processList = AppRuntime.Service.Resolve<ProcessController>().GetProcessByIds(processIds);//通过工序ID获取工序数据实体集合
                    if (processList.Count > 0)
                    {
                        var processNameBuidler = new StringBuilder();
                        foreach (Process el in processList)
                            processNameBuidler.Append(el.Name + ",");
                        var processnameStr = string.IsNullOrEmpty(processNameBuidler.ToString()) ? "" : processNameBuidler.ToString().Trim(',');
                        // True when no generated detail belongs to any work-order process; for
                        // example processIds {5,7} and details on process 9 only gives true and
                        // the error below.
                        bool allNotContains = detailList.All(p => !processIds.Contains(p.ProcessId.Value));//生成的明细中工序ID都不等于单据(工单)工序ID
                        if (allNotContains)
                            throw new ValidationException(
                        "{0}单据 {1}产品 工单:{2} 工序:{3} 均未找到检验项目，至少要维护一个工序的检验项目，请检查".L10N().FormatArgs(bill.No, bill.ItemName,
                            bill.WorkOrderNo, processName));
                    }
                }
            }
        }

        /// <summary>
        ///  创建单据的detail
        /// </summary>
        /// <param name="itemDetails"></param>
        /// <param name="processIdList">授权工序</param>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual List<MaterialReInspectDetail> CreateDetail(IList<InspectionStandardDetailBase> itemDetails, List<double> processIdList, MaterialInspBill bill)
        {
            // True only for an empty list; then no detail is skipped for its process. With a
            // non-empty list, standard items whose process is not in it are dropped.
            var isNeedFilterProcess = processIdList.Count < 1;//是否需要过滤明细数据 授权工序>=1"需要"

            List<MaterialReInspectDetail> details = new List<MaterialReInspectDetail>();

            foreach (var item in itemDetails)
            {
                // Kept at -1 and 0 for a standard item that is none of the three handled types,
                // which is still turned into a detail.
                double processId=-1;
                decimal? standardMean = 0;
                //产品标准明细(样本抽样量等)
                if (item.GetType() == typeof(ItemInspectionStandardDetail))
                {
                    ItemInspectionStandardDetail itemStandDetail = item as ItemInspectionStandardDetail;
                    // Standard items without a process are always skipped, for every handled type.
                    if (!itemStandDetail.ProcessId.HasValue)
                        continue;
                    processId = itemStandDetail.ProcessId.Value;
                    if (!isNeedFilterProcess && !processIdList.Contains(itemStandDetail.ProcessId.Value)) continue;
                    // Category details carry no standard value, so standardMean stays 0 for them.
                    standardMean = itemStandDetail.StandardVal;
                }
                //类别标准明细(样本抽样量等)
                if (item.GetType() == typeof(CategoryInspectionDetail))
                {
                    CategoryInspectionDetail cateStandDetail = item as CategoryInspectionDetail;
                    if (!cateStandDetail.ProcessId.HasValue)
                        continue;
                    processId = cateStandDetail.ProcessId.Value;
                    if (!isNeedFilterProcess && !processIdList.Contains(cateStandDetail.ProcessId.Value)) continue;
                }
                //首检通用模板标准明细(样本抽样量等)
                if (item.GetType() == typeof(ModelInspectionStandardDetail))
                {
                    ModelInspectionStandardDetail modelStandDetail = item as ModelInspectionStandardDetail;
                    if (!modelStandDetail.ProcessId.HasValue)
                        continue;
                    processId = modelStandDetail.ProcessId.Value;
                    if (!isNeedFilterProcess && !processIdList.Contains(modelStandDetail.ProcessId.Value)) continue;
                    standardMean = modelStandDetail.StandardVal;
                }
                MaterialReInspectDetail detail = this.GeneralMaterialInspBillDetail(bill, item, standardMean);//公共配置
                detail.ProcessId = processId;
                details.Add(detail);
            }

            return details;
        }

        /// <summary>
        ///     创建来料检验明细记录 公共方法 生产过程与采购过程中来料与复检共用方法
        /// </summary>
        /// <param name="bill">检验单</param>
        /// <param name="item">标准检验模板</param>
        /// <param name="standardVal">标准值</param>
        /// <returns>检验单明细</returns>
        public virtual MaterialReInspectDetail GeneralMaterialInspBillDetail(MaterialInspBill bill,
            InspectionStandardDetailBase item, decimal? standardVal)
        {
            int standardMeanDeviation = 1;
            // The new detail is created from the repository of the list's entity type, parented to
            // the bill and given an id before its fields are copied.
            var detail = RepositoryFactory.Find(bill.ReDetailList.EntityType).New() as MaterialReInspectDetail;
            detail.SetParentEntity(bill);
            detail.GenerateId();
            detail.StandardVal = standardVal;
            detail.InspectItemClasses = item.Category;
            detail.InspectItemName = item.Name;
            detail.TestTool = item.TestTool;
            detail.CheckTag = item.CheckTag;
            detail.InspectionBasis = item.InspectionBasis;
            detail.DefectGrade = item.DefectGrade;
            detail.TechnicalRequirements = item.TechnicalRequirements;
            detail.IsSuitable = item.IsSuitable;
            detail.LimitLowCompare = item.LimitLowCompare;
            detail.LimitMaxCompare = item.LimitMaxCompare;
            detail.LimitLow = item.LimitLow;
            detail.LimitMax = item.LimitMax;
            detail.Unit = item.Unit;
            detail.StandardInspectItemId = item.Id;
            detail.SamplingStepId = item.SamplingStepId;
            // Ac and Re copied here are kept only when the sampling method is not Normal; for
            // Normal they are recalculated from the bill quantity.
            detail.Ac = item.SamplingStep.Ac;
            detail.Re = item.SamplingStep.Re;

            if (item.SamplingStep.SamplingMethod == SamplingMethod.Normal)
            {
                // 未设置拒收判定比例时  合格判定数量=检验数量, 拒收判定数量=合格判定数量+1
                if (item.SamplingStep.RefuseInspFailScale == null)
                {
                    // Example: Qty 10 gives Ac 10 and Re 11, so the lot is rejected only when more
                    // than every inspected piece fails.
                    detail.Ac = bill.Qty;
                    detail.Re = bill.Qty + standardMeanDeviation;
                }
                //  设置了拒收判定比例时  拒收判定数量=检验数量 * 拒收判定比例 
                else
                {
                    // The scale is a percentage: scale 15 and Qty 10 give ceiling(0.15 × 10) = 2,
                    // so Re 2 and Ac 1; a null Qty counts as 0, giving Re 0 and Ac -1.
                    detail.Re = Math.Ceiling((item.SamplingStep.RefuseInspFailScale.Value*0.01m) *bill.Qty.GetValueOrDefault());
                    detail.Ac = detail.Re - standardMeanDeviation;
                }
            }


            detail.IsAvgResult = false;
            detail.IsCheckValue = true;
            return detail;
        }

        /// <summary>
        /// Looks up the highest-version item standard for the bill's item and the model standard
        /// for its inspection type, then stores their ids and versions on the bill; the category
        /// standard id is left unchanged.
        /// </summary>
        public virtual void SetInitStandardVer(MaterialInspBill bill, double? customerId = null)
        {
            var detail = bill;
            bool isNeedPQC = false;
            bool isSendFeel = false;
            string originCountry = null;
            StandardsController service = AppRuntime.Service.Resolve<StandardsController>();
            ItemInspectionStandard itemInspectionStandard = service.GetHighestVersionDoc(bill.ItemId, detail.InspectionType, customerId, originCountry, isNeedPQC, isSendFeel);
            ModelInspectionStandard modelInspectionStandard = service.GetModelVersionDoc(detail.InspectionType, customerId, originCountry, isNeedPQC, isSendFeel);
            detail.ItemStandardId = itemInspectionStandard?.Id;
            detail.ProductStandardVer = itemInspectionStandard?.Version;
            detail.ModelStandardId = modelInspectionStandard?.Id;
            detail.ModelStandardVer = modelInspectionStandard?.Version;
            // Throws when neither standard was found; one of the two is enough.
            if (detail.ItemStandardId == null && detail.ModelStandardId==null) throw new ValidationException("单据：{0}，未维护{1}标准".L10nFormat(bill.No, bill.InspectionType.EnumToLabel()));
        }

        /// <summary>
        /// 清除不良数、判定结果
        /// </summary>
        /// <param name="bill"></param>
        private void ClearValue(MaterialInspBill bill)
        {
            // Only measured details with no recorded check value are reset; a detail with an empty
            // value list also counts as having no values.
            foreach (var dtl in bill.ReDetailList) {
                if (dtl.ReValueList.All(p => !p.CheckValue.HasValue) &&
                    dtl.CheckTag == CheckTag.Measure) {
                    dtl.DefectQty = null;
                    dtl.InspectionResult = null;
                }
            }
        }

        #endregion
    }
}
