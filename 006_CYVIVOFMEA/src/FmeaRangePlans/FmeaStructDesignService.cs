/*
 * Manages the structure trees of design, process and MSR FMEA elements that belong to a range
 * plan. It loads a plan's nodes oldest first into view models and finds or creates a root node
 * named after the plan's item. It also removes a node or its subtree and cancels focus on nodes.
 * Removal and cancellation both load the linked focus elements through FmeaElementService and
 * refuse if any has left RangePlan status. Otherwise, in one transaction, they delete those focus
 * elements and save the structure nodes through the shared DAO. Nodes point to their parent
 * through TreePId, and a root has a null TreePId.
 */
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.FMEA.ProcessFmea;
using CYVIVO.FMEA.Standards;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// The three element services supply the per-type node lists, FmeaElementService owns the focus
    /// elements, and the DAO persists structure nodes of any type.
    /// </summary>
    public class FmeaStructDesignService : CYVIVO.Core.Common.Service.DomainService
    {
        public FmeaStructDesignService(DesignFmeaService designFmeaService, FmeaElementService fmeaElementService, ProcessFmeaElementService processFmeaElementService
            , MsrFmeaElementService msrFmeaElementService, FmeaElementAnalyseBaseDao fmeaElementAnalyseBaseDao)
        {
            _designFmeaService = designFmeaService;
            _fmeaElementService = fmeaElementService;
            _processFmeaElementService = processFmeaElementService;
            _msrFmeaElementService = msrFmeaElementService;
            _fmeaElementAnalyseBaseDao = fmeaElementAnalyseBaseDao;
        }
        private readonly DesignFmeaService _designFmeaService;
        private readonly FmeaElementService _fmeaElementService;
        private readonly ProcessFmeaElementService _processFmeaElementService;
        private readonly MsrFmeaElementService _msrFmeaElementService;
        private readonly FmeaElementAnalyseBaseDao _fmeaElementAnalyseBaseDao;

        /// <summary>
        /// All design nodes of the plan, roots and children alike, are returned in ascending
        /// CreateDate order.
        /// </summary>
        public virtual DesignFmeaElementViewModel GetDSructLaoutViewMode(double planId)
        {
            DesignFmeaElementViewModel vm = new DesignFmeaElementViewModel();
            vm.MainComponentData = _designFmeaService.GetListByPlanId(planId).OrderBy(p=>p.CreateDate).AsEntityList();
            return vm;
        }

        /// <summary>
        /// Besides the flat list, the root whose name equals fmeaName becomes the source of
        /// RComponentTree. With several such roots the oldest one wins, and with none
        /// RComponentTree is null.
        /// </summary>
        public virtual ProcessFmeaElementViewModel GetPSructLaoutViewMode(double planId,string fmeaName)
        {
            ProcessFmeaElementViewModel vm = new ProcessFmeaElementViewModel();
            vm.MainComponentData = _processFmeaElementService.GetListByPlanId(planId).OrderBy(p => p.CreateDate).AsEntityList();
            var fmea = vm.MainComponentData.FirstOrDefault(c => c.Name == fmeaName && c.TreePId == null);
            vm.RComponentTree = fmea == null ? null : fmea.DetailList.ToList();
            return vm;
        }

        public virtual MsrFmeaElementViewModel GetMsrSructLaoutViewMode(double planId)
        {
            MsrFmeaElementViewModel vm = new MsrFmeaElementViewModel();
            vm.MainComponentData = _msrFmeaElementService.GetListByPlanId(planId).OrderBy(p => p.CreateDate).AsEntityList();
            return vm;
        }

        /// <summary>
        /// Only the nodes of the element's own FMEA type and plan are loaded as the search space.
        /// An FmeaType outside the three cases leaves the list empty, so RemoveNode finds nothing
        /// and returns without change.
        /// </summary>
        public virtual void RemoveStructNode(FmeaElementAnalyseBase fmeaElement, bool onlyRemoveChild = false)
        {
            EntityList<FmeaElementAnalyseBase> allist = new EntityList<FmeaElementAnalyseBase>();
            switch (fmeaElement.FmeaType)
            {
                case Standards.FmeaType.DFMEA:
                    var designAll = _designFmeaService.GetListByPlanId(fmeaElement.FmeaRangePlanId);
                    allist.AddRange(designAll);
                    break;
                case Standards.FmeaType.PFMEA:
                    var processAll = _processFmeaElementService.GetListByPlanId(fmeaElement.FmeaRangePlanId);
                    allist.AddRange(processAll);
                    break;
                case Standards.FmeaType.MSR:
                    var msrAll = _msrFmeaElementService.GetListByPlanId(fmeaElement.FmeaRangePlanId);
                    allist.AddRange(msrAll);
                    break;
            }
            this.RemoveNode(fmeaElement.Id, allist, onlyRemoveChild);
        }

        /// <summary>
        /// A nodeId that is not in the list is ignored silently. Otherwise the whole subtree is
        /// collected, every linked focus element is checked, and then focus elements and nodes are
        /// deleted together.
        /// </summary>
        protected virtual void RemoveNode(double nodeId, EntityList<FmeaElementAnalyseBase> list, bool removechild)
        {
            var current = list.FirstOrDefault(c => c.Id == nodeId);
            if (current != null)
            {
                EntityList<FmeaElementAnalyseBase> childs = new EntityList<FmeaElementAnalyseBase>();
                this.GetAllChildNode(nodeId, childs, list);
                // Children without a focus element are skipped; the current node's FmeaElementId is
                // added only when the node itself is removed.
                var fmeaids = childs.Where(c => c.FmeaElementId.HasValue && c.FmeaElementId != 0).Select(c => c.FmeaElementId).ToList();
                // Unlike the children, the current node's FmeaElementId is added without the
                // HasValue and zero filter.
                if (!removechild)
                    fmeaids.Add(current.FmeaElementId);
                var fmeas = _fmeaElementService.GetList(fmeaids);
                // One focus element outside RangePlan status aborts the call before anything is
                // deleted, and the message names the first one found.
                var statusE = fmeas.FirstOrDefault(c => c.ElementStatus != FmeaElementStatus.RangePlan);
                if (statusE != null) throw new ValidationException("子集聚焦元素[{0}],Fmea状态为[{1}],不能删除!".L10nFormat(statusE.Name, statusE.ElementStatus.ToLabel()));
                // The current node joins the deletion list only when it is removed itself, and
                // its own focus element is deleted only in that case.
                if (!removechild)
                    childs.Add(current);
                // Focus elements are deleted before the nodes. If any delete or save throws,
                // Complete is never reached and the scope ends without committing.
                using (var ts = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    fmeas.ForEach(element => { this._fmeaElementService.Delete(element); });
                    childs.ForEach(fmea =>
                    {
                        // Nodes are removed by marking them Deleted and saving them through the
                        // DAO, not by a separate delete call.
                        fmea.PersistenceStatus = PersistenceStatus.Deleted;
                        this._fmeaElementAnalyseBaseDao.Save(fmea);
                    });
                    ts.Complete();
                }
            }
        }

        /// <summary>
        /// Every child is collected and descended into, whether or not it carries a FmeaElementId.
        /// With children A(has id) and B(no id) of the root, both and all their descendants are
        /// returned.
        /// </summary>
        private void GetAllChildNode(double fmeaId, EntityList<FmeaElementAnalyseBase> childs, EntityList<FmeaElementAnalyseBase> nodes)
        {
            // Each level's children are added before any grandchildren, so for R→A,B and A→C the
            // list for R becomes A, B, C.
            var childList = nodes.Where(c => c.TreePId == fmeaId).ToList();
            if (childList.Count > 0)
            {
                childs.AddRange(childList);
                childList.ForEach(item =>
                {
                    this.GetAllChildNode(item.Id, childs, nodes);
                });
            }
        }

        /// <summary>
        /// The nodes' FmeaElementIds select the focus elements to delete. After the status check,
        /// each node loses its link and focus flag and is saved as Modified in the same transaction
        /// as the deletions.
        /// </summary>
        public virtual void CancelForcusElment(EntityList<FmeaElementAnalyseBase> webInputElements)
        {
            var cancelIds = webInputElements.Select(c => c.FmeaElementId).ToList();
            var fmeaElements = _fmeaElementService.GetList(cancelIds);
            // Any loaded element outside RangePlan status blocks the whole batch, so no node is
            // changed.
            FmeaElement fmeaElement = fmeaElements.FirstOrDefault(c => cancelIds.Contains(c.Id) && c.ElementStatus != FmeaElementStatus.RangePlan);
            if (fmeaElement != null) throw new ValidationException("聚焦元素[{0}],状态为[{1}],不能取消!".L10nFormat(fmeaElement.Name, fmeaElement.ElementStatus.ToLabel()));
            using (var ts = DbAccesserFactory.TransactionScope(FmeaEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                fmeaElements.ForEach(element => { this._fmeaElementService.Delete(element); });
                webInputElements.ForEach(fmea =>
                {
                    // Clearing both FmeaElementId and IsFocus leaves the node as a plain structure
                    // node.
                    fmea.FmeaElementId = null;
                    fmea.IsFocus = false;
                    fmea.PersistenceStatus = PersistenceStatus.Modified;
                    this._fmeaElementAnalyseBaseDao.Save(fmea);
                });
                ts.Complete();
            }
        }

        /// <summary>
        /// Only the Ids of the incoming elements are used, and the nodes are reloaded from the
        /// design service. The stored state is therefore what gets checked and saved, not the
        /// fields sent by the client.
        /// </summary>
        public virtual void CancelDForcusElment(EntityList<FmeaElementAnalyseBase> webInputElements)
        {
            var ids = webInputElements.Select(c => c.Id).ToList();
            var pes = new EntityList<FmeaElementAnalyseBase>();
            pes.AddRange(_designFmeaService.GetList(ids));
            this.CancelForcusElment(pes);
        }

        /// <summary>
        /// Same as the design variant, but nodes are reloaded from the process service.
        /// </summary>
        public virtual void CancelPForcusElment(EntityList<FmeaElementAnalyseBase> webInputElements)
        {
            var ids = webInputElements.Select(c => c.Id).ToList();
            var pes = new EntityList<FmeaElementAnalyseBase>();
            pes.AddRange(_processFmeaElementService.GetList(ids));
            this.CancelForcusElment(pes);
        }

        /// <summary>
        /// Same as the design variant, but nodes are reloaded from the MSR service.
        /// </summary>
        public virtual void CancelMsrForcusElment(EntityList<FmeaElementAnalyseBase> webInputElements)
        {
            var ids = webInputElements.Select(c => c.Id).ToList();
            var pes = new EntityList<FmeaElementAnalyseBase>();
            pes.AddRange(_msrFmeaElementService.GetList(ids));
            this.CancelForcusElment(pes);
        }

        /// <summary>
        /// Find or create: a root matching the plan's ItemName is returned as it is. Otherwise a
        /// new root gets a generated id, takes its name and code from the plan's item, and is saved
        /// at once, outside any transaction.
        /// </summary>
        public virtual DesignFmeaElement AddDStructNode(FmeaRangePlan fmeaRangePlan)
        {
            var items = _designFmeaService.GetListByPlanId(fmeaRangePlan.Id);
            var item = items.FirstOrDefault(c => c.Name == fmeaRangePlan.ItemName && c.TreePId == null);
            if (item == null)
            {
                item = new DesignFmeaElement();
                item.GenerateId();
                item.Name = fmeaRangePlan.ItemName;
                item.Code = fmeaRangePlan.ItemCode;
                item.FmeaRangePlanId = fmeaRangePlan.Id;
                _fmeaElementAnalyseBaseDao.Save(item);
            }
            return item;
        }

        /// <summary>
        /// MSR counterpart of the find-or-create root step, keyed by ItemName among the plan's MSR
        /// roots.
        /// </summary>
        public virtual MsrFmeaElement AddMsrStructNode(FmeaRangePlan fmeaRangePlan)
        {
            var items = _msrFmeaElementService.GetListByPlanId(fmeaRangePlan.Id);
            var item = items.FirstOrDefault(c => c.Name == fmeaRangePlan.ItemName && c.TreePId == null);
            if (item == null)
            {
                item = new MsrFmeaElement();
                item.GenerateId();
                item.Name = fmeaRangePlan.ItemName;
                item.Code = fmeaRangePlan.ItemCode;
                item.FmeaRangePlanId = fmeaRangePlan.Id;
                _fmeaElementAnalyseBaseDao.Save(item);
            }
            return item;
        }

        /// <summary>
        /// Process counterpart of the find-or-create root step. Its name is what
        /// GetPSructLaoutViewMode later matches with fmeaName.
        /// </summary>
        public virtual ProcessFmeaElement AddPStructNode(FmeaRangePlan fmeaRangePlan)
        {
            var items = _processFmeaElementService.GetListByPlanId(fmeaRangePlan.Id);
            var item = items.FirstOrDefault(c => c.Name == fmeaRangePlan.ItemName && c.TreePId == null);
            if (item == null)
            {
                item = new ProcessFmeaElement();
                item.GenerateId();
                item.Name = fmeaRangePlan.ItemName;
                item.Code = fmeaRangePlan.ItemCode;
                item.FmeaRangePlanId = fmeaRangePlan.Id;
                _fmeaElementAnalyseBaseDao.Save(item);
            }
            return item;
        }
    }
}
