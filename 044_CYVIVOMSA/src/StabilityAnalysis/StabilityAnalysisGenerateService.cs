using System;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.Plans;
using CYVIVO.Services;

namespace CYVIVO.MSA.StabilityAnalysis
{
    /// <summary>
    /// 稳定性分析生成订单服务
    /// </summary>
    public class StabilityAnalysisGenerateService : DomainService
    {
        private readonly StabilityAnalysisBillDao _stabilityAnalysisBill;

        /// <summary>
        /// StabilityAnalysisGenerateService
        /// </summary>
        /// <param name="stabilityAnalysisBill"></param>
        public StabilityAnalysisGenerateService(StabilityAnalysisBillDao stabilityAnalysisBill)
        {
            _stabilityAnalysisBill = stabilityAnalysisBill;
        }

        /// <summary>
        /// 生成编号
        /// </summary>
        /// <returns></returns>
        public virtual string GenerateNo()
        {
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(StabilityAnalysisBill));

            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到稳定性分析单据的单号生成规则,请检查规则配置".L10N());
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule, 1).FirstOrDefault();
        }

        /// <summary>
        /// 依据检验计划生产一个检验单据
        /// </summary>
        /// <param name="msaPlan"></param>
        /// <param name="planBeginTime"></param>
        /// <returns></returns>
        public virtual StabilityAnalysisBill GenerateSingle(MsaPlan msaPlan, DateTime planBeginTime)
        {
            if (!msaPlan.AnalysisMethod.HasValue) throw new ValidationException("分析方法不能为空！".L10N());

            var stabilityAnalysisBill = new StabilityAnalysisBill()
            {
                MsaPlanId = msaPlan.Id,
                PersonOnDutyId = msaPlan.PersonOnDutyId,
                MsaConstId = msaPlan.MsaConstId,
                MsaJudgeRuleId = msaPlan.MsaJudgeRuleId,
                EquipAccountId = msaPlan.EquipAccountId,
                AnalysisStatus = AnalysisStatus.ToDo,
                UnitId = msaPlan.UnitId,
                AnalysisMethod = msaPlan.AnalysisMethod.Value,
                MeasureQty = msaPlan.MeasureQty,
                SampleQty = msaPlan.SampleQty,
                DefaultColumns = msaPlan.DefaultInspectCol,
                RefValue = Convert.ToDouble(msaPlan.ReferenceValue),
                PlanTime = planBeginTime,
                Precision = msaPlan.Precision
            };

            // The id is generated before the number is assigned. The number lookup can still throw
            // after the id exists, in which case no bill is returned.
            stabilityAnalysisBill.GenerateId();
            stabilityAnalysisBill.No = GenerateNo();
            return stabilityAnalysisBill;
        }

        /// <summary>
        /// 更新作废信息
        /// </summary>
        /// <param name="stabilityAnalysisBill"></param>
        /// <returns></returns>
        public virtual bool UpdateStabilityAnalysisBillCancelInfo(StabilityAnalysisBill stabilityAnalysisBill)
        {
            var result = _stabilityAnalysisBill.UpdateStabilityAnalysisBillCancelInfo(stabilityAnalysisBill);

            return result;
        }
    }
}
