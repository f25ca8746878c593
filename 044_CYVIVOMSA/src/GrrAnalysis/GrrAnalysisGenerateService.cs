/*
 * Builds new GRR analysis bills from an MSA plan and gives each one a document number. GenerateNo
 * reads the number rule configured for GrrAnalysisBill and asks the number rule controller for a
 * single segment. GenerateSingle copies the plan's settings into a fresh bill with the to-do
 * status, assigns it an id, and then gets its number from GenerateNo. The bill is returned without
 * being saved and without any measured values. Updates to cancel information are passed straight
 * to the bill DAO.
 */
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;
namespace CYVIVO.MSA.GrrAnalysis
{
    using System;
    using System.Linq;
    using CYVIVO.Common.Configs;
    using CYVIVO.Core.Common.Service;
    using CYVIVO.Data;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MSA.Plans;

    public class GrrAnalysisGenerateService : DomainService
    {
        private readonly GrrAnalysisBillDao _grrAnalysisBillDao;

        public GrrAnalysisGenerateService(GrrAnalysisBillDao grrAnalysisBillDao)
        {
            _grrAnalysisBillDao = grrAnalysisBillDao;
        }

        /// <summary>
        ///  单号字号段生成，不依赖生产任务
        /// </summary>
        public virtual string GenerateNo()
        {
            // 获取模块的编码生成规则
            var config = ConfigService.GetConfig<CommonConfigs.NoConfigValue>(new CommonConfigs.NoConfig(),
                 typeof(GrrAnalysisBill));

            // Both the config and its rule are required, because no number can be generated
            // without them, so the caller gets a validation error.
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到GRR分析单据的单号生成规则,请检查规则配置".L10N());

            //生成编码
            return AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>().GenerateSegment(config.BacodeRule, 1, null)
                .FirstOrDefault();
        }

        /// <summary>
        ///  单条生成，生成GRR分析单聚合根(不生成数据流水)，不依赖生产任务
        /// </summary>
        public virtual GrrAnalysisBill GenerateSingle(MsaPlan msaPlan, DateTime planBeginTime)
        {
            // AnalysisMethod is nullable and is read with .Value in the initializer below, so a
            // plan without one is rejected here instead of failing there.
            if (msaPlan.AnalysisMethod == null)
                throw new ValidationException("分析方法不能为空！".L10N());

            var grrAnalysisBill = new GrrAnalysisBill
            {
                MsaPlanId = msaPlan.Id,
                PersonOnDutyId = msaPlan.PersonOnDutyId,
                MsaConstId = msaPlan.MsaConstId,
                MsaJudgeRuleId = msaPlan.MsaJudgeRuleId,
                EquipAccountId = msaPlan.EquipAccountId,
                AnalysisStatus = Common.AnalysisStatus.ToDo,
                UnitId = msaPlan.UnitId,
                AnalysisMethod = msaPlan.AnalysisMethod.Value,
                SampleName = msaPlan.SampleName,
                LimitUpper = msaPlan.LimitUpper,
                LimitLower = msaPlan.LimitLower,
                PublicErrand = msaPlan.PublicErrand,
                SampleQty = msaPlan.SampleQty,
                MeasureQty = msaPlan.MeasureQty,
                ProcessVariation = msaPlan.ProcessVariation,
                PlanTime = planBeginTime,
                Precision = msaPlan.Precision,
                TvCalMethod = msaPlan.TvCalMethod,
                JudgeQty = msaPlan.JudgeQty
            };

            // The id and number are set only after all plan fields are copied; nothing is saved
            // here, so persisting the bill is up to the caller.
            grrAnalysisBill.GenerateId();
            grrAnalysisBill.No = this.GenerateNo(); // 生成单号
            return grrAnalysisBill;
        }


        /// <summary>
        /// 更新GRR分析单据的取消分析相关信息
        /// </summary>
        public virtual bool UpdateGrrAnalysisBillCancelInfo(GrrAnalysisBill grrAnalysisBill)
        {
            var res = _grrAnalysisBillDao.UpdateGrrAnalysisBillCancelInfo(grrAnalysisBill);
            return res;
        }
    }
}
