/*
 * Reads FMEA focus elements for one experience, queries their view models by criteria, and builds
 * the print view model for one element. The service holds no state of its own: each method
 * forwards to one of the two injected DAOs. The print path first loads the element entity, then
 * uses that entity's fields to query the view-model DAO.
 */
using CYVIVO.Domain;
using CYVIVO.Core.Common.Service;
using CYVIVO.FMEA.Experiences;
using System;
using CYVIVO.FMEA.Experiences.ViewModels;

namespace CYVIVO.FMEA.Experiences
{
    public class FmeaExpElementService : DomainService
    {
        private readonly FmeaExpElementDao _fmeaExpElementDao;
        private readonly FmeaExpElementViewModelDao _fmeaExpElementViewModelDao;

        public FmeaExpElementService(FmeaExpElementDao fmeaExpElementDao, FmeaExpElementViewModelDao fmeaExpElementViewModelDao)
        {
            _fmeaExpElementDao = fmeaExpElementDao;
            _fmeaExpElementViewModelDao = fmeaExpElementViewModelDao;
        }

        /// <summary>
        /// 获取FMEA聚焦元素列表
        /// </summary>
        /// <param name="fmeaExperienceId"></param>
        /// <returns></returns>
        public virtual EntityList<FmeaExpElement> GetListByFmeaExperienceId(double fmeaExperienceId)
        {
            return _fmeaExpElementDao.FindMany(c => c.FmeaExperienceId == fmeaExperienceId, null, new EagerLoadOptions());
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<FmeaExpElementViewModel> GetFmeaExpElementViewModelList(FmeaExpElementViewModelCriteria criteria)
        {
            return _fmeaExpElementViewModelDao.GetFmeaExpElements(criteria);
        }

        /// <summary>
        /// 打印用的数据
        /// </summary>
        /// <param name="expElementId"></param>
        /// <returns></returns>
        public virtual FmeaExpElementViewModel GetPrintViewModel(double expElementId)
        {
            // Print data is not looked up by element id. The element is loaded first so that its
            // experience id, parent element, focus element and version can be passed on. The null
            // check runs before any of those fields are read.
            var elment = _fmeaExpElementDao.GetById(expElementId);
            Check.AssertNotNull(elment, "FMEA聚焦元素为空".L10N());
            return _fmeaExpElementViewModelDao.GetPrintViewModel(elment.FmeaExperienceId, elment.ParentElement, elment.FocusElement, elment.Version);
        }
    }
}
