/*
 * Coordinates quality control plans: it reads plan lists, versions and detail rows through the
 * DAOs, issues plan codes from a number rule, switches plans on or off, clones a plan into a new
 * version, and builds a new plan from a process FMEA element. The start version and step from
 * GetVersonConfig drive both UpgradePlanVerson and SyncQualityControlPlan. Sync walks the FMEA
 * element's child processes, features and functions and turns each leaf combination into one
 * detail row. Both creating paths generate the plan id first, so detail rows can point at it
 * before the plan and its DetailList are passed to a single Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common.Configs;
using CYVIVO.FMEA.ProcessFmea;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.FMEA.QualityControlPlans
{
    /// <summary>
    /// 质量控制计划代服务
    /// </summary>
    public class QualityControlPlanService : DomainService
    {
        /// <summary>
        /// Constructor injection; each DAO and the number rule controller is kept in a get-only
        /// property, so these instances cannot be swapped after construction.
        /// </summary>
        public QualityControlPlanService(
            QualityControlPlanDao qualityControlPlanDao,
            ProcessFmeaFunctionDao processFmeaFunctionDao,
            ProcessFmeaDetailDao processFmeaDetailDao,
            NumberRuleController numberRuleController,
            ProcessFmeaElementDao processFmeaElementDao,
            ProcessFmeaFeatureDao processFmeaFeatureDao,
            QualityControlPlanDetailDao qualityControlPlanDetailDao
            )
        {
            _qualityControlPlanDao = qualityControlPlanDao;
            _processFmeaFunctionDao = processFmeaFunctionDao;
            _processFmeaDetailDao = processFmeaDetailDao;
            _numberRuleController = numberRuleController;
            _processFmeaElementDao = processFmeaElementDao;
            _processFmeaFeatureDao = processFmeaFeatureDao;
            _qualityControlPlanDetailDao = qualityControlPlanDetailDao;
        }
        public virtual QualityControlPlanDao _qualityControlPlanDao { get; }
        public virtual ProcessFmeaFunctionDao _processFmeaFunctionDao { get; }
        public virtual ProcessFmeaDetailDao _processFmeaDetailDao { get; }

        public virtual NumberRuleController _numberRuleController { get; }

        public virtual ProcessFmeaElementDao _processFmeaElementDao { get; }

        public virtual ProcessFmeaFeatureDao _processFmeaFeatureDao { get; }

        public virtual QualityControlPlanDetailDao _qualityControlPlanDetailDao { get; }


        /// <summary>
        ///  获取控制计划最新版本
        /// </summary>
        /// <param name="fmeaElementId"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual double? GetLatestVerson(double? fmeaElementId, double itemId)
        {
            var verson = this._qualityControlPlanDao.GetVerson(fmeaElementId, itemId);

            return verson;
        }
        /// <summary>
        ///  获取控制计划最新版本
        /// </summary>
        /// <param name="elementCode"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public virtual double? GetLatestVerson(string elementCode, double itemId)
        {
            var verson = this._qualityControlPlanDao.GetVerson(elementCode, itemId);

            return verson;
        }

        /// <summary>
        ///  获取质量控制计划列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<QualityControlPlan> GetList(QualityControlPlanCriteria criteria, PagingInfo pagingInfo)
        {
            return this._qualityControlPlanDao.GetList(criteria, pagingInfo);
        }
        /// <summary>
        ///  获取质量控制计划实体
        /// </summary>
        /// <param name="elementCode"></param>
        /// <param name="verson"></param>
        /// <returns></returns>
        public virtual QualityControlPlan GetQualityControlPlan(string elementCode, double verson)
        {
            return this._qualityControlPlanDao.Get(elementCode, verson);
        }

        /// <summary>
        /// 获取质量控制计划编码
        /// </summary>

        public virtual string GetPlanCode()
        {
            var config = ConfigService.GetConfig(new CommonConfigs.NoConfig(), typeof(QualityControlPlan));


            // A missing config or a missing rule stops plan creation with a validation error
            // instead of letting a plan be saved without a code.
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到质量控制计划编码生成规则,请检查规则配置".L10N());

            return _numberRuleController.GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 版本升级【按配置的版本步长递增】
        /// </summary>
        /// <param name="planId"></param>
        /// <returns></returns>
        public virtual QualityControlPlan UpgradePlanVerson(double planId)
        {
            var plan = this._qualityControlPlanDao.GetById(planId);

            var newPlan = new QualityControlPlan();
            newPlan.GenerateId();
            newPlan.Code = AppRuntime.Service.Resolve<QualityControlPlanService>().GetPlanCode();

            newPlan.ElementCode = plan.ElementCode;
            newPlan.ElementName = plan.ElementName;
            newPlan.ItemId = plan.ItemId;
            newPlan.ElementCode = plan.ElementCode;
            newPlan.ControlPlanSourceType = plan.ControlPlanSourceType;
            newPlan.Enable = true;

            var versionconfig = this.GetVersonConfig();
            // .Value throws if GetLatestVerson returns null. The next line rounds the sum to three
            // decimals with banker's rounding, so a latest version of 1.1 with a step of 0.2,
            // whose double sum is 1.3000000000000003, is stored as 1.3.
            var version = (double)this.GetLatestVerson(plan.ElementCode, plan.ItemId).Value;

            //版本号
            newPlan.Version = Math.Round(version + versionconfig.VersonStep, 3, MidpointRounding.ToEven);

            // Each detail is rebuilt with a new id and pointed at newPlan.Id, so the new version
            // owns copies and the old plan's rows stay as they were; fields not listed here are
            // not carried over.
            plan.DetailList.ForEach(detail =>
            {
                QualityControlPlanDetail q = new QualityControlPlanDetail();
                q.GenerateId();
                q.ProcessCode = detail.ProcessCode;
                q.Name = detail.Name;
                q.Equipment = detail.Equipment;
                q.Feature = detail.Feature;
                q.Requirement = detail.Requirement;
                q.PlanDetailSourceType = detail.PlanDetailSourceType;
                q.SampelFrequency = detail.SampelFrequency;
                q.SampleCapacity = detail.SampleCapacity;
                q.ControlMethod = detail.ControlMethod;
                q.FoolProofing = detail.FoolProofing;
                q.RecordForm = detail.RecordForm;
                q.LiableDepartment = detail.LiableDepartment;
                q.UrgentHandle = detail.UrgentHandle;
                q.QualityControlPlanId = newPlan.Id;

                newPlan.DetailList.Add(q);

            });
            // Only newPlan is passed to Save; its detail rows travel in its DetailList.
            this._qualityControlPlanDao.Save(newPlan);

            return newPlan;
        }

        /// <summary>
        /// 获取版本配置
        /// </summary>
        public virtual VersonConfigValue GetVersonConfig()
        {
            var config = ConfigService.GetConfig(new VersonConfig(), typeof(QualityControlPlan));
            if (config.StartVerson < 1 || config.VersonStep < 0.1)
            {
                throw new ValidationException("未找到质量控制计划版本配置,请检查规则配置".L10N());
            }
            return config;
        }

        #region 质量控制计划明细

        /// <summary>
        /// 获取质量控制计划明细
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<QualityControlPlanDetail> GetDetailList(QualityControlPlanDetailCriteria criteria, PagingInfo pagingInfo)
        {
            return this._qualityControlPlanDetailDao.GetList(criteria, pagingInfo);
        }
        #endregion

        /// <summary>
        /// 控制计划激活|停用
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="enable"></param>
        public virtual void EditPlanState(List<double> ids, bool enable)
        {
            var plans = this._qualityControlPlanDao.FindMany((c => ids.Contains(c.Id)));

            plans.ForEach(item =>
            {
                // Marking each plan Modified explicitly makes Save treat it as an update of an
                // existing record.
                item.PersistenceStatus = PersistenceStatus.Modified;
                item.Enable = enable;


            });

            this._qualityControlPlanDao.Save(plans);


        }

        #region 质量控制计划同步-技术 【只生成主体，其他交给后续的定制处理】 

        /// <summary>
        /// 质量控制计划同步
        /// </summary>
        /// <param name="forcusFmea"></param>
        public virtual void SyncQualityControlPlan(ProcessFmeaElement forcusFmea)
        {

            var plan = new QualityControlPlan();
            plan.GenerateId();

            plan.Code = this.GetPlanCode();
            plan.ElementCode = forcusFmea.ElementCode;
            plan.FmeaElementId = forcusFmea.FmeaElementId;
            plan.ElementName = forcusFmea.ElementName;
            plan.ItemId = forcusFmea.ItemId;
            plan.ControlPlanSourceType = ControlPlanSourceType.FMEA;
            plan.Enable = true;
            var versionconfig = this.GetVersonConfig();
            // Example: with no earlier plan and a StartVerson of 1, the plan gets 1; with a latest
            // version of 1 and a step of 0.5, it gets 1.5. Unlike the upgrade path, this sum is
            // not rounded.
            var version = this.GetLatestVerson(plan.FmeaElementId, plan.ItemId);

            plan.Version = version == null ? versionconfig.StartVerson : version + versionconfig.VersonStep;

            // plan.Id is generated first so that each detail row can carry it.
            plan.DetailList.AddRange(this.GeneralPlanDetail(plan.Id, forcusFmea.Id));

            this._qualityControlPlanDao.Save(plan);
        }

        /// <summary>
        /// 生成计划明细
        /// </summary>
        private EntityList<QualityControlPlanDetail> GeneralPlanDetail(double planId, double forcusId)
        {
            EntityList<QualityControlPlanDetail> list = new EntityList<QualityControlPlanDetail>();

            var processList = this._processFmeaElementDao.GetChildrenList(forcusId);
            var functions = this._processFmeaFunctionDao.GetChildFunctions(forcusId);
            var features = this._processFmeaFeatureDao.GetChildFeatures(forcusId);
            var procesdetails = this._processFmeaDetailDao.GetListByElementId(forcusId);

            processList.ForEach(process =>
            {
                // Features are linked to a process through ProcessFmeaElementId, and functions to
                // a feature through FeatureId.
                var childFeatures = features.Where(c => c.ProcessFmeaElementId == process.Id).ToList();

                if (childFeatures == null || childFeatures.Count <= 0)
                {
                    var noFeaturePlanDetail = this.GeneralPlanDetail(process, null, null, procesdetails);
                    noFeaturePlanDetail.QualityControlPlanId = planId;

                    list.Add(noFeaturePlanDetail);
                }
                childFeatures?.ForEach(feature =>
                {
                    var childFunctions = functions.Where(c => c.FeatureId == feature.Id).ToList();
                    if (childFunctions == null || childFunctions.Count <= 0)
                    {
                        var noFunctionPlanDetail = this.GeneralPlanDetail(process, feature, null, procesdetails);
                        noFunctionPlanDetail.QualityControlPlanId = planId;

                        list.Add(noFunctionPlanDetail);
                    }
                    childFunctions?.ForEach(function =>
                    {
                        var detail = this.GeneralPlanDetail(process, feature, function, procesdetails);
                        detail.QualityControlPlanId = planId;

                        list.Add(detail);

                    });
                });


            });

            return list;
        }

        /// <summary>
        /// 转换成控制计划明细
        /// </summary>
        /// <param name="process"></param>
        /// <param name="feature"></param>
        /// <param name="function"></param>
        /// <param name="procesdetails"></param>
        /// <returns></returns>
        private QualityControlPlanDetail GeneralPlanDetail(ProcessFmeaElement process, ProcessFmeaFeature feature, ProcessFmeaFunction function, EntityList<ProcessFmeaDetail> procesdetails)
        {
            var detail = new QualityControlPlanDetail();
            detail.GenerateId();

            var processDetail = procesdetails.FirstOrDefault(c => c.ProcessName == process.Name);

            // Without a name match, the process element's own Code is used and Equipment stays
            // null.
            detail.ProcessCode = processDetail == null ? process.Code : processDetail.ProcessCode;
            detail.Name = process.Name;
            detail.Equipment = processDetail?.EquipName;
            detail.Feature = feature?.Description;
            detail.Requirement = function?.Function;
            detail.PlanDetailSourceType = ControlPlanSourceType.FMEA;

            return detail;

        }










        #endregion
    }
}
