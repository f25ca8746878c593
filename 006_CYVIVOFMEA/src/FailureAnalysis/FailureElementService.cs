/*
 * Builds the view model for the failure-analysis screen of one focused element. It loads the
 * element data from the design, process or MSR service, chosen by FmeaType, so only one of the
 * three injected services is used per call. It then lists the other elements of the same range
 * plan as a flat tree for the left-hand page.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.FMEA.ProcessFmea;
using CYVIVO.FMEA.Standards;
using CYVIVO.FMEA.FmeaRangePlans;

namespace CYVIVO.FMEA.FailureAnalysis
{
    public class FailureElementService : DomainService
    {
        private readonly FailureElementDao _failureElementDao;
        private readonly ProcessFmeaElementService _processFmeaElementService;
        private readonly DesignFmeaService _designFmeaService;
        private readonly MsrFmeaElementService _msrFmeaElementService;

        public FailureElementService(
            FailureElementDao failureElementDao,
              ProcessFmeaElementService processFmeaElementService,
              DesignFmeaService designFmeaService,
              MsrFmeaElementService msrFmeaElementService)
        {
            _failureElementDao = failureElementDao;
            _processFmeaElementService = processFmeaElementService;

            _designFmeaService = designFmeaService;
            _msrFmeaElementService = msrFmeaElementService;
        }

        /// <summary>
        /// 失效分析界面所需数据
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual ViewModel.FailureElementViewModel GetFailureElementViewModel(FailureElement element)
        {
            var model = new ViewModel.FailureElementViewModel();
            if (element.FmeaType == FmeaType.DFMEA) model.FailureElement = _designFmeaService.GetByElementId(element.Id);
            else if (element.FmeaType == FmeaType.PFMEA) model.FailureElement = _processFmeaElementService.GetProcessFmeaElement(element.Id);
            else if (element.FmeaType == FmeaType.MSR) model.FailureElement = _msrFmeaElementService.GetMsrFmeaElement(element.Id);
            // If FmeaType is none of DFMEA, PFMEA or MSR, no lookup runs; that case and a lookup
            // that finds nothing both end here with a validation error.
            if (model.FailureElement == null) throw new ValidationException(("聚焦元素[" + element.Name + "]对应的FMEA数据不存在!").L10N());
            var designList = _failureElementDao.GetElementsByPlanId(element.FmeaRangePlanId);  //查询范围计划
            var leftPageDesigns = new List<FmeaElement>();
            if (designList.IsNotEmpty())
                leftPageDesigns = designList.ToList().FindAll(c => c.Id != element.Id);
            // Nodes are flat leaves with no children; when no other element exists, LComponentTree
            // is left unassigned.
            if (leftPageDesigns.IsNotEmpty())
                model.LComponentTree = leftPageDesigns.Select(c => new ElementTreeNode()
                {
                    id = c.Id.ToString(),//这个必须toString
                    text = c.Name,
                    leaf = true,
                    children = null
                }).ToList();
            return model;
        }
    }
}
