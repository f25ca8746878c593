using System;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.Plans;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.MSA.DeviationAnalysis
{
    public class DeviationAnalysisGenerateService : DomainService
    {
        private readonly DeviationAnalysisBillDao _deviationAnalysisBillDao;

        public DeviationAnalysisGenerateService(
            DeviationAnalysisBillDao deviationAnalysisBillDao)
        {
            _deviationAnalysisBillDao = deviationAnalysisBillDao;
        }

        public virtual string GenerateNo()
        {
            // Reads the number-rule config registered for DeviationAnalysisBill; a
            // ValidationException follows if either the config or its BacodeRule is missing.
            var noConfigValue = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(), typeof(DeviationAnalysisBill));
            if (noConfigValue == null || noConfigValue.BacodeRule == null) throw new ValidationException("未找到偏倚性分析单据的单号生成规则,请检查规则配置".L10N());
            // Asks the rule for a segment of one number; FirstOrDefault gives null if the rule
            // returns none, so No can end up null.
            var no = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(noConfigValue.BacodeRule, 1).FirstOrDefault();
            return no;
        }

        public virtual DeviationAnalysisBill GenerateSingle(MSA.Plans.MsaPlan msaPlan,DateTime planBeginTime)
        {
            // Checked before building the bill because AnalysisMethod is read with .Value inside
            // the initializer.
            if (!msaPlan.AnalysisMethod.HasValue) throw new ValidationException("分析方法不能为空！".L10N());

            // ResultId is not set, so the new bill has no result. A null TvCalMethod throws inside
            // this initializer, before any id or number is taken.
            var deviationAnalysisBill = new DeviationAnalysisBill()
            {
                MsaPlanId = msaPlan.Id,
                //检验员
                PersonOnDutyId = msaPlan.PersonOnDutyId,
                MsaConstId = msaPlan.MsaConstId,
                MsaJudgeRuleId = msaPlan.MsaJudgeRuleId,
                EquipAccountId = msaPlan.EquipAccountId,
                AnalysisStatus = AnalysisStatus.ToDo,
                //设备所在单位
                UnitId = msaPlan.UnitId,
                //分析方法
                AnalysisMethod = msaPlan.AnalysisMethod.Value,
                SampleName = msaPlan.SampleName,
                RefValue = System.Convert.ToDouble(msaPlan.ReferenceValue),
                LimitUpper = msaPlan.LimitUpper,
                LimitSpecifica = msaPlan.LimitSpecifica,
                LimitLower = msaPlan.LimitLower,
                PublicErrand = msaPlan.PublicErrand,
                SampleQty = msaPlan.SampleQty,
                HistogramGroups = msaPlan.HistogramGroups,
                MeasureQty = msaPlan.MeasureQty,
                ProcessVariation = msaPlan.ProcessVariation,
                ConfidenceDegree = msaPlan.ConfidenceDegree,
                PlanTime = planBeginTime,
                Precision = msaPlan.Precision,
                TvCalMethod = msaPlan.TvCalMethod ?? throw new ValidationException("TV计算方法不能为空".L10N()),
                EstimateType = msaPlan.EstimateType,
            };
            // The id is assigned before the number; if GenerateNo throws, the bill is lost but
            // nothing has been stored.
            deviationAnalysisBill.GenerateId();
            deviationAnalysisBill.No = GenerateNo();

            return deviationAnalysisBill;
        }

        /// <summary>
        /// Delegates to the DAO; the result is true only when a row with the bill's Id was updated.
        /// </summary>
        public virtual bool UpdateDeviationAnalysisBillCancelInfo(DeviationAnalysisBill deviationAnalysisBill)
        {
            var result = this._deviationAnalysisBillDao.UpdateDeviationAnalysisBillCancelInfo(deviationAnalysisBill);
            return result;
        }
    }
}
