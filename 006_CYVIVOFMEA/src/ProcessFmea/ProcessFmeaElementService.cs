/*
 * Manages process FMEA focus elements. It turns a range-plan FmeaElement into a ProcessFmeaElement
 * when FMEA starts, keeps the two in step when the element tree is saved, and handles the
 * process-step details that are loaded from a routing version or entered by hand. Reads mostly
 * delegate to ProcessFmeaElementDao and sibling DAOs. Writes set PersistenceStatus (New, Modified,
 * Removed) on entities and pass whole lists to a DAO Save. Only Save opens a transaction scope
 * here; it wraps the FmeaElement and ProcessFmeaElement writes together.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using System.Transactions;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Common;
using CYVIVO.Core;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.Tech.Routings;

namespace CYVIVO.FMEA.ProcessFmea
{
	/// <summary>
	/// 过程FMEA聚焦元素Service
	/// </summary>
	public class ProcessFmeaElementService : DomainService
	{
		/// <summary>
		/// All dependencies come in through the constructor and are readonly, so they are fixed for
		/// the life of the service.
		/// </summary>
		private readonly ProcessFmeaElementDao _processFmeaElementDao;
        private readonly FmeaElementDao _fmeaElementDao;
        private readonly ProcessFmeaFeatureDao _processFmeaFeatureDao;
        private readonly FmeaElementStagePlanService _fmeaElementStagePlanService;
        private readonly ProcessFmeaDetailDao _processFmeaDetailDao;
        private readonly ProcessFmeaFunctionDao _processFmeaFunctionDao; 
        
        
        public ProcessFmeaElementService(ProcessFmeaElementDao processFmeaElementDao,
            FmeaElementDao fmeaElementDao,
            ProcessFmeaFeatureDao processFmeaFeatureDao,
            FmeaElementStagePlanService fmeaElementStagePlanService,
            ProcessFmeaDetailDao processFmeaDetailDao,
            ProcessFmeaFunctionDao processFmeaFunctionDao) 
		{
            this._processFmeaElementDao = processFmeaElementDao;
            this._fmeaElementStagePlanService = fmeaElementStagePlanService;
            this._processFmeaDetailDao = processFmeaDetailDao;
            this._fmeaElementDao = fmeaElementDao;
            this._processFmeaFunctionDao = processFmeaFunctionDao;
           
            this._fmeaElementDao = fmeaElementDao;
            this._processFmeaFeatureDao = processFmeaFeatureDao;
        }

        /// <summary>
        /// 通过聚焦元素Id获取过程FMEA聚焦元素
        /// </summary>
        /// <param name="fmeaElementId">聚焦元素Id</param>
        /// <returns></returns>
        public virtual ProcessFmeaElement GetProcessFmeaElement(double fmeaElementId) 
        {
            // The argument is matched against FmeaElementId, so callers pass the range-plan
            // element's Id. The result is null when StartFMEA has not yet created a record.
            return this._processFmeaElementDao.GetProcessFmeaElement(fmeaElementId);
        }


        /// <summary>
        /// 通过聚焦元素Id查询过程FMEA聚焦元素
        /// </summary>
        /// <param name="fmeaElementIds">聚焦元素Ids</param>
        /// <returns></returns>
        public virtual EntityList<ProcessFmeaElement> GetByElementIds(List<double> elementIds)
        {
            // An empty id list returns an empty list without querying, as the DAO handles that
            // case.
            return this._processFmeaElementDao.GetByElementIds(elementIds);
        }


        /// <summary>
        /// 通过过程Ids查询过程FMEA聚焦元素
        /// </summary>
        /// <param name="ids">过程Ids</param>
        /// <returns></returns>
        public virtual EntityList<ProcessFmeaElement> GetList(List<double> ids)
        {
            // Matches ProcessFmeaElement Ids, not FmeaElementIds.
            return this._processFmeaElementDao.GetListByIds(ids);
        }

        /// <summary>
        /// 通过工序Id查询范围计划元素
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual ProcessFmeaElement GetById(double id)
        {
            return this._processFmeaElementDao.GetById(id);
        }

        /// <summary>
        /// 通过范围计划Id查询FMEA聚元素
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessFmeaElement> GetListByPlanId(double planId)
        {
            // Returns every element of one range plan, whatever its tree level.
            return this._processFmeaElementDao.FindMany(c => c.FmeaRangePlanId == planId, null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取聚焦元素视图在进入FMEA时
        /// </summary>
        /// <param name="fel"></param>
        /// <returns></returns>
        public virtual FemaBaseElementViewModel GeFmeaElementViewModel(FmeaElement fel)
        {
           
            FemaBaseElementViewModel femaBaseElementViewModel = new FemaBaseElementViewModel();
            // fel.Id is looked up as FmeaElementId. A range-plan element that has not gone through
            // StartFMEA has no record, which raises a ValidationException.
            ProcessFmeaElement pfe = _processFmeaElementDao.GetProcessFmeaElement(fel.Id);
            if(pfe==null)
                throw new ValidationException(("聚焦元素[" + fel.Name + "]对应的FMEA数据不存在!").L10N());
          
           
            // Each detail becomes a leaf node sorted by ProcessCode, with the detail's Id as a
            // string, so the tree is one level deep. An empty DetailList gives an empty tree.
            femaBaseElementViewModel.RComponentTree = pfe.DetailList
                .OrderBy(c => c.ProcessCode)
                .Select(c => new ElementTreeNode
                {
                    id = c.Id.ToString(),
                    text = c.ProcessName,
                    code= c.ProcessCode,
                    leaf = true ,
                    children=null
                }).ToList();
            femaBaseElementViewModel.FmeaElement = pfe;
            return femaBaseElementViewModel;

        }

        /// <summary>
        /// 根据FmeaElementId获取过程特征信息
        /// </summary>
        /// <param name="ProcessFmeaElementId"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessFmeaFeature> GetFmeaFeature(double elementId, PagingInfo pagingInfo = null, string keyword = null)
        {
            // Paging and keyword are optional and are passed straight to the feature DAO.
            return _processFmeaFeatureDao.GetListByElementId(elementId, pagingInfo, keyword);
        }

        /// <summary>
        /// 获取关联的工序列表
        /// </summary>
        /// <param name="fmeaElementId"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessFmeaElement> GetRelationElements(double? TreePId,double fmeaElementId)
        {
            // Returns the element, its children and, when TreePId is given, that parent row.
            return _processFmeaElementDao.GetList(TreePId, fmeaElementId);
        }


        /// <summary>
        /// 加载工序，并且保存到数据库
        /// </summary>
        /// <param name="elementId">范围计划元素Id</param>
        /// <param name="routingId">工艺Id</param>
        /// <param name="versionId">工艺版本Id</param>
        /// <returns>过程Details集合</returns>
        public virtual EntityList<ProcessFmeaDetail> LoadProcessFmeaDetail(double fmeaElementId, double routingId, double versionId)
        {
            // Each routing process of the version is copied into a new detail that is tied to
            // fmeaElementId and marked IsLoad. The new details are then merged through
            // SaveProcessFmeaDetail, so a stored detail with the same code and name is updated
            // rather than added again.
            EntityList<RoutingProcess> routingprocessList = _processFmeaElementDao.GetRoutingProcessList(routingId, versionId);
            EntityList<ProcessFmeaDetail> details = routingprocessList.Select(c => new ProcessFmeaDetail 
            {
                ProcessName = c.ProcessName,
                ProcessCode = c.ProcessCode,
                ProcessId=c.ProcessId,
                ProcessFmeaElementId=fmeaElementId,
                IsLoad = true
            }).AsEntityList();

            return SaveProcessFmeaDetail(details, fmeaElementId);
        }

        /// <summary>
        /// 加载工序，
        /// </summary>
        /// <param name="elementId">范围计划元素Id</param>
        /// <param name="routingId">工艺Id</param>
        /// <param name="versionId">工艺版本Id</param>
        /// <returns>过程Details集合</returns>
        public virtual EntityList<ProcessFmeaDetail> LoadRoutingProcess(double routingId, double versionId)
        {
            EntityList<RoutingProcess> routingprocessList = _processFmeaElementDao.GetRoutingProcessList(routingId, versionId);
            // Unlike LoadProcessFmeaDetail, this saves nothing and gives each detail the routing
            // process's Id. The result is therefore a preview whose Ids belong to RoutingProcess
            // rows, not to stored details.
            EntityList< ProcessFmeaDetail> details = routingprocessList.Select(c => new ProcessFmeaDetail 
            {
                Id=c.Id,
                ProcessName = c.ProcessName,
                ProcessCode = c.ProcessCode,
                ProcessId = c.ProcessId,
                IsLoad = true
            }).AsEntityList();
            return details ;
        }


        public virtual ProcessFmeaDetail GetProcessFmeaDetail(double fmeaElementId, string name)
        {
            // The lookup key is the element id together with the detail name.
            return this._processFmeaDetailDao.Get(fmeaElementId,name);
        }

        public virtual EntityList<ProcessFmeaDetail> SaveProcessFmeaDetail(EntityList<ProcessFmeaDetail> details, double fmeaElementId)
        {
            // A detail counts as a match only when both ProcessCode and ProcessName are equal. A
            // match updates only EquipName and Remark; anything else is added as New. Stored
            // details that are missing from the input stay. For example, stored (010, Weld) with
            // input (010, Weld) and (020, Paint) gives an updated 010 and a new 020.
            EntityList<ProcessFmeaDetail> pfd = _processFmeaDetailDao.GetListByElementId(fmeaElementId);

            details.ForEach(item =>
            {
                var dbrow = pfd.FirstOrDefault(c => c.ProcessCode == item.ProcessCode&&c.ProcessName==item.ProcessName);
                if (dbrow != null)
                {
                    dbrow.EquipName = item.EquipName;
                    dbrow.Remark = item.Remark;
                }
                else
                {
                    
                    item.ProcessFmeaElementId = fmeaElementId;
                    item.PersistenceStatus = PersistenceStatus.New;
                    pfd.Add(item);
                }
            });
            // The whole list, including unchanged rows, goes to Save. The returned copy is then
            // sorted by ProcessCode for display.
            this._processFmeaDetailDao.Save(pfd);
            pfd = pfd.OrderBy(c=>c.ProcessCode).AsEntityList();
            return pfd;
        }


        /// <summary>
        /// 添加独立的工序
        /// </summary>
        /// <param name="details"></param>
        public virtual ProcessFmeaDetailViewModel AddProcessFmeaDetail(EntityList<ProcessFmeaDetail> details)
        {
             ProcessFmeaDetailViewModel viewModel = new ProcessFmeaDetailViewModel();
            // The target element is taken from the first detail, so the list must not be empty and
            // every detail is treated as belonging to that same element.
            double fmeaElementId = details[0].ProcessFmeaElementId;
            EntityList<ProcessFmeaDetail> pfd = _processFmeaDetailDao.GetListByElementId(fmeaElementId);

            details.ForEach(item =>
            {
                
                // A stored detail that shares either the code or the name is a conflict. The
                // incoming detail is then skipped and Msg is set, and a later conflict overwrites
                // an earlier message. Because added items join pfd, two input rows with the same
                // code or name also conflict with each other.
                var dbrow = pfd.FirstOrDefault(c => c.ProcessCode == item.ProcessCode || c.ProcessName == item.ProcessName);
                if (dbrow != null)
                {
                    viewModel.Msg = "数据列:[" + item.ProcessCode + "," + item.ProcessName  + "]与过程步骤" + dbrow.ProcessName + "编码或名称冲突!";
                }
                else
                {
                    var allrow = pfd.FirstOrDefault(c => c.ProcessCode == item.ProcessCode && c.ProcessName == item.ProcessName );
                    if(allrow==null)
                    {
                        item.ProcessFmeaElementId = fmeaElementId;
                        item.PersistenceStatus = PersistenceStatus.New;
                        pfd.Add(item);
                    }
                  
                }
            });
            // Saves and returns the full sorted list even when Msg reports a conflict, so the
            // caller gets both the message and the current details.
            this._processFmeaDetailDao.Save(pfd);
            viewModel.Details = pfd.OrderBy(c => c.ProcessCode).AsEntityList();
            return viewModel;
        }


        /// <summary>
        /// 通过FmeaElementId获取过程Detail列表，系统工序
        /// </summary>
        /// <param name="ProcessFmeaElementId"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessFmeaDetail> GetProcessFmeaDetails(double fmeaElementId)
        {
            return _processFmeaDetailDao.GetListByElementId(fmeaElementId);
        }


        /// <summary>
        /// 根据ElementId获取父级过程特征信息
        /// </summary>
        /// <param name="elementId"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessFmeaFeature> GetParentFmeaFeature(double elementId, PagingInfo pagingInfo, string keyword)
        {
            // A TreePId of null or 0 marks a top-level element with no parent features, which
            // gives an empty list. Otherwise the parent's features are returned, paged and
            // filtered by keyword.
            ProcessFmeaElement fe= _processFmeaElementDao.GetById(elementId);
            if(fe.TreePId!=null&&fe.TreePId!=0)
            {
                return _processFmeaFeatureDao.GetListByElementId((double)fe.TreePId, pagingInfo, keyword);
            }
            else
            {
                return new EntityList<ProcessFmeaFeature>();
            }
        }


        /// <summary>
        /// 开始FMEA，把范围计划元素之内的FMEAElement转到ProcessFmeaElement
        /// </summary>
        public virtual  void StartFMEA(FmeaElement element)
        {
           //更新活动
            ProcessFmeaElement fme = _processFmeaElementDao.GetProcessFmeaElement(element.Id);
            // Only the first call creates the record: a focus ProcessFmeaElement linked by
            // FmeaElementId that copies the plan id and name. Later calls skip creation.
            if(fme==null)//步骤1、转到登记过程FMEA聚焦元素
            {
                ProcessFmeaElement pfe=new ProcessFmeaElement
                {
                    FmeaElementId=element.Id,
                    FmeaRangePlanId= element.FmeaRangePlanId,
                    Name=element.Name,
                    IsFocus=true
                };
                _processFmeaElementDao.Save(pfe);
            }

            FmeaElementStagePlan elementStagePlan = _fmeaElementStagePlanService.GetFmeaElementStagePlan(element.Id, FMEAStage.StructureAnalysis);
            //更新活动状态
            _fmeaElementStagePlanService.UpdateFmeaStageStatus(elementStagePlan.Id, FmeaStageStatus.ToDo);
           

        }

        /// <summary>
        /// 根据过程FMEA元素Id，获得过程元素下的功能列表
        /// </summary>
        /// <param name="ProcessFmeaElementId"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessFmeaFunction> GetFunctionListByProcessFmeaElementId(double ProcessFmeaElementId)
        {
            EntityList<ProcessFmeaFunction> functionList = this._processFmeaFunctionDao.GetListByElementId(ProcessFmeaElementId);
            // A null from the DAO becomes an empty list, so callers can iterate without checking.
            return functionList == null ? new EntityList<ProcessFmeaFunction>() : functionList;
        }

        /// <summary>
        /// Applies the same null-to-empty rule, filtering by feature with optional paging and
        /// keyword.
        /// </summary>
        public virtual EntityList<ProcessFmeaFunction> GetFunctionList(double featureId, PagingInfo pagingInfo=null, string keyword=null)
        {
            EntityList<ProcessFmeaFunction> functionList = this._processFmeaFunctionDao.GetListByFeatureId(featureId,pagingInfo,keyword);
            return functionList == null ? new EntityList<ProcessFmeaFunction>() : functionList;
        }

        /// <summary>
        /// 保存聚焦FMEA元素
        /// 步骤1、先检查是否聚焦元素重复，如果重复就不进行保存直接退出
        /// 步骤2、更新范围计划FmeaElement，需要与ProcessFmeaElement元素建立关联关系
        /// 步骤3、更新范围计划ProcessFmeaElement
        /// </summary>
        /// <param name="webInputElements"></param>
        public virtual void Save(List<ProcessFmeaElement> webInputElements)
        {
            //1.验证是否同级节点是否重复，因为聚焦元素有可能是一，二级
            var existsElement = webInputElements.GroupBy(c => new {c.TreePId,c.Name}).FirstOrDefault(c => c.Count() > 1); ;
            // Duplicates are checked per parent through the (TreePId, Name) grouping. Two "Weld"
            // rows under parent 3 fail; one under parent 3 and one under parent 4 pass.
            if (existsElement != null)
            {
                throw new ValidationException("保存失败，同级节点[{0}]重复，".L10nFormat(existsElement.Key.Name));
            }

            // The plan id comes from the first input element and is applied to the whole save, so
            // the input must not be empty.
            double? planId = webInputElements[0]?.FmeaRangePlanId;
            // All range-plan FmeaElements of the plan are loaded so that SycFmeaElement can match
            // them, or append to them, in memory.
            EntityList<FmeaElement> elements = _fmeaElementDao.FindMany(c => c.FmeaRangePlanId == planId);
            List<double> ids = webInputElements.Select(c => c.Id).ToList();
           
            //1.查询出控制视图显示的ProcessFmeaElement
            EntityList<ProcessFmeaElement> elementsInDataBase =_processFmeaElementDao.FindMany(c => c.FmeaRangePlanId == planId);
            // Stored rows whose Id appears in the input are kept for update.
            EntityList<ProcessFmeaElement> fmeaElementsInDataBase = elementsInDataBase.Where(c => ids.Contains(c.Id)).AsEntityList();
            //检出需要删除的视图集合
            EntityList<ProcessFmeaElement> needDelProcessFmeaElements = elementsInDataBase.Except(fmeaElementsInDataBase).AsEntityList();
            // Every other stored row of the plan is marked Removed. The input must therefore list
            // the plan's whole tree, not only the changed rows.
            needDelProcessFmeaElements.ForEach(item => item.PersistenceStatus = PersistenceStatus.Removed);
            //2.处理保存逻辑
            int index = 0;
            // Index follows the input order, so each row's position in webInputElements becomes
            // its sibling order in the DAO's Index ordering.
            webInputElements.ForEach(item =>
            {
                var row = fmeaElementsInDataBase.FirstOrDefault(c => c.Id == item.Id);
                if (row != null)
                {
                    // Existing rows take their name, code, parent and focus flag from the input;
                    // the stored FmeaElementId and plan id stay unchanged.
                    row.PersistenceStatus = PersistenceStatus.Modified;
                    row.Index = index;
                    row.Name = item.Name;
                    row.Code = item.Code;
                    row.TreePId = item.TreePId;
                    row.IsFocus = item.IsFocus;
                    SycFmeaElement(row, elements);//然后同步到范围计划FmeaElement
                }
                else
                {
                    // Input rows with no stored match are inserted as New with their own fields.
                    // This includes rows that carry an Id not found in the plan.
                    item.PersistenceStatus = PersistenceStatus.New;
                    item.Index = index;
                    fmeaElementsInDataBase.Add(item);
                    // The sync runs before the save, so the Id of a newly created FmeaElement is
                    // written into FmeaElementId first.
                    SycFmeaElement(item, elements);//然后同步到范围计划FmeaElement
                }
                index++;
            });
          
            // The three saves share one scope on the FMEA connection and are committed together
            // only when Complete is reached. FmeaElements are saved first because process elements
            // may carry the Ids just generated for them.
            using (var tran = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName))
            {

                _fmeaElementDao.Save( elements);
                _processFmeaElementDao.Save(fmeaElementsInDataBase);//保存更新当前视图控制区域
                _processFmeaElementDao.Save(needDelProcessFmeaElements);//删除当前视图控制区域
                tran.Complete();
            }
        }


        /// <summary>
        /// 保存更新范围计划FmeaElement
        /// </summary>
        /// <param name="item"></param>
        /// <param name="elements"></param>
        private void SycFmeaElement(ProcessFmeaElement item, EntityList<FmeaElement> elements)
        {
            // Only focus rows are mirrored. A non-focus row leaves its FmeaElement untouched, and
            // clearing focus does not remove an existing FmeaElement.
            if(item.IsFocus==true)
            {
                // A match only has its name updated. Otherwise a new FmeaElement gets a generated
                // Id and a code from GetNoConfig, and that Id is written back to
                // item.FmeaElementId to keep the two linked.
                var element = elements.FirstOrDefault(c => c.Id == item.FmeaElementId);
                if (element != null)
                {
                    element.PersistenceStatus = PersistenceStatus.Modified;
                    element.Name = item.Name;
                }
                else
                {
                    element = new FmeaElement();
                    // The Id must be generated before it is copied to the item, because both rows
                    // are saved later using that link.
                    element.GenerateId();
                    element.Code = _fmeaElementStagePlanService.GetNoConfig();
                    element.Name = item.Name;
                    element.FmeaRangePlanId = item.FmeaRangePlanId;
                    item.FmeaElementId = element.Id;
                    elements.Add(element);
                }
            }
          
        }


        /// <summary>
        /// 取消聚焦FMEA，更新关联元素状态
        /// </summary>
        public virtual void CancelForcusElement(double elementId)
        {
            // elementId is matched against FmeaElementId. Every element whose
            // UpdateByFocusElementId points at this element's own Id is then cleared: the link is
            // removed, the name blanked and the status reset to None. Nothing is saved when no
            // process element exists or none refers to it.
            ProcessFmeaElement fema = _processFmeaElementDao.GetProcessFmeaElement(elementId);
            if (fema != null)
            {
                EntityList<ProcessFmeaElement> elements = _processFmeaElementDao.FindMany(c => c.UpdateByFocusElementId == fema.Id).AsEntityList();
                if(elements.Count>0)
                {
                    elements.ForEach(c =>
                    {
                        c.UpdateByFocusElementId = null;
                        c.UpdateByFocusElementName = "";
                        c.ElementUpdateStatus = ElementUpdateStatus.None;
                    });
                    _processFmeaElementDao.Save(elements);
                  }
            }
           
        }

    }
}
