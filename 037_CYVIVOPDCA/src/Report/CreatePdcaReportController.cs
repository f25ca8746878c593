/*
 * Turns an incoming report event into a saved improvement bill. GeneratePdcaReport takes a new
 * number from CreateBillNo and derives the problem source from the inspection type. It then copies
 * the event's batch, product, defect and organisation fields, adds one Problem per defect entry
 * and saves the Improvement in one call. CreateBillNo needs a number rule configured for
 * Improvement, and without one the whole report fails.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Inspections;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Defects;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.PDCA;
using CYVIVO.Utils;
using CYVIVO.WorkFlow.Base;
using CYVIVO.CSM;
using System.Linq;
using System;
using CYVIVO.PDCA.Common;
using CYVIVO.Items;

using CYVIVO.Warehouses;
using CYVIVO.Resources.Employees;
using CYVIVO.ObjectModel;
using System.Data;
using DateTime = System.DateTime;
using CYVIVO.Tech;
namespace CYVIVO.PDCA.Report
{
    public class CreatePdcaReportController : DomainController, ICreatePdcaReportEvent
    {
        /// <summary>
        /// Called through ICreatePdcaReportEvent. reportEvent.DefectInfoList must not be null
        /// because it is enumerated directly; an empty list gives an improvement with no problems.
        /// </summary>
        public void GeneratePdcaReport(CreatePdcaReportEvent reportEvent)
        {
            var improvement = new Improvement();
            // The repository is used only for GetDbTime below, so MakingDate comes from the
            // database's time and not from the local clock.
            var rep = improvement.GetRepository() as EntityRepository;

            // Numbering runs first: if no rule is configured, CreateBillNo throws before anything
            // is built or saved.
            improvement.CorrectionNo = CreateBillNo();
            improvement.SourceBillId = reportEvent.BillId;
            improvement.InspectionNo = reportEvent.BillNo;
            // With no inspection type, the source is Management and SourceBillType is left unset.
            if (reportEvent.InspectionType == null)
            {
                improvement.Source = ProblemSource.Management;
            }
            else
            {
                improvement.SourceBillType = reportEvent.InspectionType;
                // The In special, batch and sample types map to IQC and the PIn types map to PQC.
                // OutSpecial and OutBatch map to OQC. Any other inspection type is still recorded
                // in SourceBillType but leaves Source unassigned.
                if (reportEvent.InspectionType == InspectionType.InSpecial || reportEvent.InspectionType == InspectionType.InBatch || reportEvent.InspectionType == InspectionType.InSample)
                    improvement.Source = ProblemSource.IQC;
                else if (reportEvent.InspectionType == InspectionType.PInSpecial || reportEvent.InspectionType == InspectionType.PInBatch || reportEvent.InspectionType == InspectionType.PInSample)
                    improvement.Source = ProblemSource.PQC;
                else if (reportEvent.InspectionType == InspectionType.OutSpecial || reportEvent.InspectionType == InspectionType.OutBatch)
                    improvement.Source = ProblemSource.OQC;
            }
            improvement.BatchNo = reportEvent.BatchNo;
            improvement.BatchQty = reportEvent.BatchQty;
            improvement.ProductId = reportEvent.ItemId;
            improvement.QualityCategoryId = reportEvent.QualityCategoryId;
            improvement.DefectId = reportEvent.DefectId;
            improvement.DefectLevel = reportEvent.DefectLevel;
            improvement.DefectDescription = reportEvent.DefectDescription;
            improvement.IsManuallyBuild = false;
            improvement.SupplierId = reportEvent.SupplierId;
            improvement.CustomerId = reportEvent.CustomerId;
            improvement.WorkShopId = reportEvent.WorkShopId;
            improvement.LineId = reportEvent.LineId;
            improvement.WorkGroupId = reportEvent.WorkGroupId;
            improvement.MakingDate = rep.GetDbTime();
            improvement.IsSubmit = false;
            improvement.State = BillState.ToInitiate;
            improvement.WarehouseId = reportEvent.WarehouseId;          
            improvement.FactoryId = reportEvent.FactoryId; // 厂区设置，过滤查询条件                                                        
            // The Id must exist before the loop, because each Problem copies improvement.Id into
            // its ImprovementId.
            improvement.GenerateId();
            foreach (var defectInfo in reportEvent.DefectInfoList)
            {
                var problem = new Problem();
                problem.IsRectifyed = YesNo.No;
                problem.IsManuallyBuild = false;
                problem.DefectId = defectInfo.DefectId;
                problem.DefectLevel = defectInfo.DefectLevel;
                // QualityType arrives as a display label and is turned back into the enum by
                // matching that label.
                problem.QualityType = (QualityType)EnumViewModel.LabelToEnum(defectInfo.QualityType, typeof(QualityType));
                problem.GenerateId();
                problem.ImprovementId = improvement.Id;
                //当问题描述为空，取不良现象描述
                problem.DefectDescritption = defectInfo.DefectDescription.IsNotEmpty() ? defectInfo.DefectDescription : problem.Defect?.Description;
                improvement.ProblemList.Add(problem);
            }
            // Save is called once, on the Improvement; no Problem is saved on its own.
            RepositoryFactory.Save(improvement);
        }

        #region 创建改善清单单号

        // <summary>
        // 创建改善清单单号
        // </summary>
        public virtual string CreateBillNo()
        {
            // Reads the NoConfig registered for Improvement. A missing config or a missing
            // BacodeRule stops with a localized ValidationException.
            var config = ConfigService.GetConfig(new NoConfig(), typeof(Improvement));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到改善清单单号生成规则,请检查规则配置".L10N());
            // Asks the rule for one segment and keeps the first; FirstOrDefault returns null if
            // none comes back.
            string codeNo = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
            return codeNo;
        }
        #endregion
    }
}
