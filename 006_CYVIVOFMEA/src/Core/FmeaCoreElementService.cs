/*
 * Prepares an FMEA element submission and hands out new ids by FMEA type. BeforeSubmit picks the
 * element's parent, children and pending update links out of an already loaded relation list. It
 * runs the overridable SubmitValidation on the parent, element and children, throws a
 * ValidationException on failure, and returns the links for the caller to process.
 */
namespace CYVIVO.FMEA.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.Core.Common.Controllers;
    using CYVIVO.Core.Common.Service;
    using CYVIVO.Common;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.FMEA.Common;
    using CYVIVO.FMEA.DesignFmea;
    using CYVIVO.FMEA.FmeaElementCore;
    using CYVIVO.FMEA.FmeaRangePlans;
    using CYVIVO.FMEA.MsrFmea;
    using CYVIVO.FMEA.ProcessFmea;
    using CYVIVO.FMEA.Standards;
    using CYVIVO.Services;

    public class FmeaCoreElementService : DomainService
    {
        /// <summary>
        /// Parent and children are found by TreePId only within relationList, so a parent missing
        /// from the list is passed as null. The links returned are those marked Updating or Updated
        /// by this element, in the given stage or the next stage value.
        /// </summary>
        public virtual EntityList<T> BeforeSubmit<T>(EntityList<T> relationList, T mainFmeaElement, FMEAStage stage) where T : FmeaElementAnalyseBase
        {
            T parentMainFmeaElement = relationList.FirstOrDefault(c => c.Id == mainFmeaElement.TreePId);
            EntityList<T> childMainFmes = relationList.Where(c => c.TreePId == mainFmeaElement.Id).AsEntityList();
            EntityList<T> otherRelationLink = relationList.Where(c => (c.ElementUpdateStatus == ElementUpdateStatus.Updating
                || c.ElementUpdateStatus == ElementUpdateStatus.Updated) && c.UpdateByFocusElementId == mainFmeaElement.Id && (c.UpdateStage == stage || c.UpdateStage == stage + 1)).AsEntityList();
            var checkErrorMsg = string.Empty;
            if (!this.SubmitValidation(parentMainFmeaElement, mainFmeaElement, childMainFmes, out checkErrorMsg))
                throw new ValidationException(checkErrorMsg);
            return otherRelationLink;
        }

        public virtual bool SubmitValidation<T>(T parentElement, T focusElement, EntityList<T> childrenElements, out string errorMsg) where T : FmeaElementAnalyseBase
        {
            // Here validation passes with an empty message; an override that fills errorMsg makes
            // BeforeSubmit throw with that text.
            errorMsg = string.Empty;
            return errorMsg == string.Empty;
        }

        /// <summary>
        /// DFMEA, PFMEA and MSR each map to their own element entity type; any other FmeaType
        /// yields an empty list.
        /// </summary>
        public virtual List<double> GetBatchIds(int count, FmeaType fmeaType = FmeaType.DFMEA)
        {
            if (fmeaType == FmeaType.DFMEA)
                return AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<DesignFmeaElement>(count);
            else if (fmeaType == FmeaType.PFMEA)
                return AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<ProcessFmeaElement>(count);
            else if (fmeaType == FmeaType.MSR)
                return AppRuntime.Service.Resolve<CommonController>().GetBatchIdList<MsrFmeaElement>(count);
            else
                return new List<double> { };
        }

    }
}
