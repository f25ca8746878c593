using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.Services;
using System;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Common;

namespace CYVIVO.FMEA.Common
{
    public class FmeaBaseElementService : DomainService
    {
        /// <summary>
        /// The four collaborators are injected once and shared by every call; only Submit uses the
        /// stage plan service, to send its notice.
        /// </summary>
        private readonly FmeaElementStagePlanDao _fmeaElementStagePlan;
        private readonly FmeaElementAnalyseBaseDao _fmeaElementAnalyseBaseDao;
        private readonly FmeaElementDao _fmeaElementDao;
        private readonly FmeaElementStagePlanService _fmeaElementStagePlanService;
        /// <summary>
        /// FmeaBaseElementService构造方法
        /// </summary>
        public FmeaBaseElementService(FmeaElementStagePlanDao fmeaElementStagePlan, FmeaElementAnalyseBaseDao fmeaElementAnalyseBaseDao, FmeaElementDao fmeaElementDao, FmeaElementStagePlanService fmeaElementStagePlanService)
        {
            _fmeaElementStagePlan = fmeaElementStagePlan;
            _fmeaElementAnalyseBaseDao = fmeaElementAnalyseBaseDao;
            _fmeaElementDao = fmeaElementDao;
            _fmeaElementStagePlanService = fmeaElementStagePlanService;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public virtual void Save(FmeaElementAnalyseBase mainFmeaElement, bool isUpdateMain, EntityList<FmeaElementAnalyseBase> fmeaElementNodeList, FMEAStage fMEAStage, Action otherAction = null)
        {
            // Every write below, otherAction included, happens inside this scope, which is
            // completed only at the end; if anything throws first, such as the ValidationException
            // for a missing new row, Complete is never reached.
            using (var ts = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName))
            {
                // The first stage plan whose Stage equals fMEAStage is used directly on the next
                // line, so the element must carry a plan for that stage.
                var studyPlan = mainFmeaElement.FmeaElement.StageList.FirstOrDefault(c => c.Stage == fMEAStage);
                studyPlan.FmeaStageStatus = FmeaStageStatus.Doing;
                var fmeaElement = mainFmeaElement.FmeaElement;
                fmeaElement.ElementStatus = FmeaElementStatus.Doing;
                // Runs before the saves, so the Updating status, the stage and the focus-element
                // fields are already set on the entities being written.
                UpdateElementUpdateStatus(mainFmeaElement, fmeaElementNodeList, ElementUpdateStatus.Updating, fMEAStage, isUpdateMain);

                _fmeaElementAnalyseBaseDao.Save(mainFmeaElement);
                _fmeaElementDao.Save(fmeaElement);
                // Rows are saved one at a time. If a save throws and the row is new, the user is
                // asked to delete it; a failure on a row that is not new is caught and the loop
                // moves on.
                foreach (var item in fmeaElementNodeList)
                {
                    try
                    {
                        _fmeaElementAnalyseBaseDao.Save(item);
                    }
                    catch (Exception)
                    {
                        //如果列表行保存失败，并列表中该对象的状态是新增，则提示用户
                        if (item.IsNew)
                        {
                            throw new ValidationException(("[" + item.Name + "]节点已不存在,请删除后再保存!").L10N());
                        }
                    }
                }
                // The stage plan is saved last, after the main element, its parent element and
                // every row.
                _fmeaElementStagePlan.Save(studyPlan);
                otherAction?.Invoke();
                ts.Complete();
            }
        }

        /// <summary>
        /// 保存（只保存新增的行数据，不保存状态标识了）
        /// </summary>
        public virtual void Save(EntityList<FmeaElementAnalyseBase> fmeaElements)
        {
            // Example: a list of five rows in which two have PersistenceStatus.New produces two
            // saves; rows already stored are skipped even if changed, and no status fields are
            // touched.
            var addEntity = fmeaElements.Where(c => c.PersistenceStatus == PersistenceStatus.New).AsEntityList();
            // With no new rows, no transaction is opened and nothing is saved.
            if (addEntity.Count > 0)
            {
                using (var ts = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName))
                {
                    foreach (var item in addEntity)
                    {
                        _fmeaElementAnalyseBaseDao.Save(item);
                    }
                    ts.Complete();
                }
            }
        }

        /// <summary>
        ///  提交
        /// </summary>
        public virtual void Submit(FmeaElementAnalyseBase mainFmeaElement, bool isUpdateMain, EntityList<FmeaElementAnalyseBase> fmeaElementNodeList, FMEAStage fMEAStage, Action otherAction = null)
        {
            using (var ts = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName))
            {              
                // As in Save, the element must carry a plan for fMEAStage, since the result is
                // used without a check.
                var studyPlan = mainFmeaElement.FmeaElement.StageList.FirstOrDefault(c => c.Stage == fMEAStage);          
                studyPlan.FmeaStageStatus = FmeaStageStatus.Finish;
                // The stage is stamped with the local clock and the current user, while the
                // element's ActualFinishTime below comes from the database clock.
                studyPlan.UpdateDate = DateTime.Now;
                studyPlan.UpdateBy = AppRuntime.Identity.UserId;
                FmeaElementStagePlan NextFMEAStagePlan = null;
                // A null from Next() counts as the last stage; it decides both whether a next plan
                // is opened and whether the whole element finishes.
                var next = fMEAStage.Next();
                if (next != null)
                    NextFMEAStagePlan = mainFmeaElement.FmeaElement.StageList.FirstOrDefault(c => c.Stage == next);
                if (mainFmeaElement.IsFinished == false && NextFMEAStagePlan != null)
                {
                    NextFMEAStagePlan.FmeaStageStatus = FmeaStageStatus.ToDo;
                }
                 var fmeaElement = mainFmeaElement.FmeaElement;
                // Example: submitting a stage that has a following stage keeps the element Doing;
                // submitting when Next() returns null sets Finish and records the database time as
                // the actual finish.
                if (next != null)
                    fmeaElement.ElementStatus = FmeaElementStatus.Doing;
                else
                {
                    fmeaElement.ElementStatus = FmeaElementStatus.Finish;
                    fmeaElement.ActualFinishTime = _fmeaElementDao.GetDbTime();
                }
                // Passes Updated where Save passes Updating, which marks the rows as done for this
                // stage.
                UpdateElementUpdateStatus(mainFmeaElement, fmeaElementNodeList, ElementUpdateStatus.Updated, fMEAStage, isUpdateMain);

                _fmeaElementAnalyseBaseDao.Save(mainFmeaElement);
                _fmeaElementDao.Save(fmeaElement);
                // Unlike in Save, a failed row save is not caught here, so any row error ends the
                // submit before Complete.
                fmeaElementNodeList.ForEach(item =>
                {
                    _fmeaElementAnalyseBaseDao.Save(item);
                });
                _fmeaElementStagePlan.Save(studyPlan);
                if (NextFMEAStagePlan != null)
                    _fmeaElementStagePlan.Save(NextFMEAStagePlan);
                otherAction?.Invoke();
                // Complete is called before the notice. The notice goes out only when a following
                // stage exists and names that stage.
                ts.Complete();
                //发送修改计划通知
                if (next != null && mainFmeaElement?.FmeaElement != null)
                    _fmeaElementStagePlanService.SendFmeaTaskNotice(mainFmeaElement.FmeaElement, next.Value);
            }
        }

        /// <summary>
        /// 更新聚焦元素及节点的更新状态
        /// </summary>
        /// <param name="UpdateState">被更新状态</param>
        private void UpdateElementUpdateStatus(FmeaElementAnalyseBase mainFmeaElement, EntityList<FmeaElementAnalyseBase> fmeaElementNodeList, ElementUpdateStatus UpdateState, FMEAStage fMEAStage,bool isUpdateMain)
        {      
            // When isUpdateMain is false, the main element's own status fields are left as they
            // were, but its Id and Name still label every row. When it is true, the main element
            // records itself as its focus element.
            if (isUpdateMain)
            {
                mainFmeaElement.ElementUpdateStatus = UpdateState;
                mainFmeaElement.UpdateByFocusElementId = mainFmeaElement.Id;
                mainFmeaElement.UpdateByFocusElementName = mainFmeaElement.Name;
                mainFmeaElement.UpdateStage = fMEAStage;
            }
            // An empty list skips the loop; otherwise every row gets the same status and stage
            // that were passed in.
            if (fmeaElementNodeList.IsNotEmpty())
            {
                foreach (var item in fmeaElementNodeList)
                {
                    item.ElementUpdateStatus = UpdateState;
                    item.UpdateStage = fMEAStage;
                    item.UpdateByFocusElementId = mainFmeaElement.Id;
                    item.UpdateByFocusElementName = mainFmeaElement.Name;
                }
            }
        }

        /// <summary>
        /// Hands the whole list to the DAO without a transaction scope of its own and without any
        /// status changes.
        /// </summary>
        public virtual void SaveList(EntityList entityList)
        {
            _fmeaElementAnalyseBaseDao.SaveList(entityList);
        }
    }
}
