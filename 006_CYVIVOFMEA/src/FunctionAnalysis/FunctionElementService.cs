/*
 * Builds the view model shown for a focus element in function analysis. It collects the other
 * elements of the same range plan as a flat list of leaf tree nodes. It then loads the element's
 * FMEA-type-specific data from the design, process or MSR service, chosen by FmeaType. It fails
 * with a validation error when no such data is obtained.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.FunctionAnalysis.ViewModel;
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.FMEA.ProcessFmea;
using CYVIVO.FMEA.Standards;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain.Validation;
namespace CYVIVO.FMEA.FunctionAnalysis
{
	public class FunctionElementService : DomainService
	{
        private readonly FunctionElementDao _functionElementDao;
        private readonly ProcessFmeaElementService _processFmeaElementService;
        private readonly DesignFmeaService _designFmeaService;
        private readonly MsrFmeaElementService _msrFmeaElementService;
	    public FunctionElementService(FunctionElementDao functionElementDao,
                                      ProcessFmeaElementService processFmeaElementService,
                                      DesignFmeaService designFmeaService,
                                      MsrFmeaElementService msrFmeaElementService)
	    {
	        _functionElementDao = functionElementDao;
	        _processFmeaElementService = processFmeaElementService;
	        _designFmeaService = designFmeaService;
	        _msrFmeaElementService = msrFmeaElementService;
	    }

        /// <summary>
        /// 获得聚焦元素创建的ViewModel
        /// </summary>
        /// <param name="element">聚焦元素</param>
        /// <returns>聚焦元素创建的的ViewModel</returns>
        public virtual FunctionElementViewModel GetFunctionElementViewModel(FunctionElement element)
        {
            var fmeaElementViewModel = new FunctionElementViewModel();
            // The result includes the focus element itself, which is filtered out next by
            // comparing Id.
            var planElements = _functionElementDao.GetElementsByPlanId(element.FmeaRangePlanId);
            var noThisElement = new List<FmeaElement>();
            if (planElements.IsNotEmpty()) noThisElement =
                planElements.ToList().FindAll(c => c.Id != element.Id);
            // If the plan holds only this element, LComponentTree is left unassigned on the new
            // view model. Otherwise each other element becomes a childless leaf node with its Id
            // as a string and its Name as text.
            if (noThisElement.IsNotEmpty()) 
                fmeaElementViewModel.LComponentTree = noThisElement
                                                .Select(c => new ElementTreeNode
                                                {
                                                    id = c.Id.ToString(),
                                                    text = c.Name,
                                                    leaf = true,
                                                    children = null
                                                }).ToList();
            // Only one service is asked, chosen by FmeaType. Any other type leaves FunctionElement
            // unset and ends in the exception below.
            if (element.FmeaType == FmeaType.DFMEA)
                fmeaElementViewModel.FunctionElement = _designFmeaService.GetByElementId(element.Id);
            else if(element.FmeaType == FmeaType.PFMEA)
                fmeaElementViewModel.FunctionElement = _processFmeaElementService.GetProcessFmeaElement(element.Id);
            else if (element.FmeaType == FmeaType.MSR)
                fmeaElementViewModel.FunctionElement = _msrFmeaElementService.GetMsrFmeaElement(element.Id);
            // This is thrown both when the chosen service returns null and when the type matched
            // none of the three branches. The message is localized through L10N.
            if (fmeaElementViewModel.FunctionElement == null) throw new ValidationException(("聚焦元素[" + element.Name + "]对应的FMEA数据不存在!").L10N());
            return fmeaElementViewModel;
        }
	}
}
