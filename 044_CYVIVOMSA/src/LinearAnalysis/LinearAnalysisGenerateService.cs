/*
 * Builds new linear analysis bills from a MSA plan and gives them an id and a bill number.
 * GenerateSingle copies the plan's settings, checks TvCalMethod, then calls GenerateId and
 * GenerateNo. Nothing is saved here, so the caller must persist the returned bill. Cancelling a
 * bill is passed on to the injected LinearAnalysisBillDao.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.MSA.Plans;
using System;
using CYVIVO.Common.NumberRules;
using System.Linq;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.LinearAnalysis
{
    /// <summary>
    /// 线性分析单据自动生成服务
    /// </summary>
    public class LinearAnalysisGenerateService : DomainService
    {
        /// <summary>
        /// 线性分析解耦实体
        /// </summary>
        private readonly LinearAnalysisBillDao _linearAnalysisBillDao;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="linearAnalysisBillDao">线性分析解耦实体</param>
        public LinearAnalysisGenerateService(LinearAnalysisBillDao linearAnalysisBillDao)
        {
            // Set once through the constructor and used only to forward cancellations.
            _linearAnalysisBillDao = linearAnalysisBillDao;
        }


        /// <summary>
        /// 自动生成分析单据的单号
        /// </summary>
        /// <returns>生成的单号</returns>
        public virtual string GenerateNo()
        {
            // The numbering config is looked up by the NoConfig type together with the bill type.
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(LinearAnalysisBill));
            // A missing config and a config without a rule both throw the same
            // ValidationException.
            if (config == null || config.BacodeRule == null) throw new ValidationException("未找到线性分析单据的单号生成规则,请检查规则配置".L10N());

            // GenerateSegment is asked for one number from the rule. FirstOrDefault returns null
            // if the rule produces none.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule, 1, null).FirstOrDefault();
        }

        /// <summary>
        /// 生成单据
        /// </summary>
        /// <param name="msaPlan">msa计划</param>
        /// <param name="planBeginTime">计划开始时间</param>
        /// <returns>解耦单据</returns>
        public virtual LinearAnalysisBill GenerateSingle(MsaPlan msaPlan, DateTime planBeginTime)
        {
            var linearAnalysisBill = new LinearAnalysisBill
            {
                SampleName = msaPlan.SampleName,
                SampleQty = msaPlan.SampleQty,
                MeasureQty = msaPlan.MeasureQty,
                ProcessVariation = msaPlan.ProcessVariation,
                ConfidenceDegree = msaPlan.ConfidenceDegree,
                MsaPlanId = msaPlan.Id,
                PersonOnDutyId = msaPlan.PersonOnDutyId,
                MsaConstId = msaPlan.MsaConstId,
                MsaJudgeRuleId = msaPlan.MsaJudgeRuleId,
                EquipAccountId = msaPlan.EquipAccountId,
                AnalysisStatus = AnalysisStatus.ToDo,
                UnitId = msaPlan.UnitId,
            };
            // This check must stay ahead of the cast below, because casting a null nullable value
            // throws InvalidOperationException.
            if (msaPlan.TvCalMethod == null) throw new ValidationException("TV计算方式不能为空".L10N());
            linearAnalysisBill.TvCalMethod = (TvCalMethod)msaPlan.TvCalMethod;
            linearAnalysisBill.PlanTime = planBeginTime;
            linearAnalysisBill.Precision = msaPlan.Precision;
            // The id and the number are assigned only after validation, so a plan rejected for a
            // missing TvCalMethod uses no number.
            linearAnalysisBill.GenerateId();
            linearAnalysisBill.No = GenerateNo();
            return linearAnalysisBill;
        }

        #region 线性分析
        /// <summary>
        /// 更新线性分析单据的作废信息
        /// </summary>
        /// <param name="linearAnalysisBill"></param>
        /// <returns></returns>
        public virtual bool UpdateLinearAnalysisBillCancelInfo(LinearAnalysisBill linearAnalysisBill)
        {
            // Passes the call through to the DAO unchanged and returns its result.
            return _linearAnalysisBillDao.UpdateLinearAnalysisBillCancelInfo(linearAnalysisBill);
        }
        #endregion


    }


}
