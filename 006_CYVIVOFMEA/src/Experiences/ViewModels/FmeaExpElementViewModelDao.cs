/*
 * Reads FmeaExpElement rows for two uses. The first is a paged list of distinct focus-element keys
 * matching a criteria. The second is one printable view model complete with its detail rows. The
 * list query applies each criteria filter only when it is set, groups rows by their key, and takes
 * MIN(Id) as each row's id. The print path loads the experience header, then finds element rows
 * whose key matches exactly, and fetches their details in one query. GenerateDetailList then
 * builds one detail view model per detail row, using SetSameProperties to copy same-named
 * properties by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Common.Prints;

namespace CYVIVO.FMEA.Experiences.ViewModels
{
    public class FmeaExpElementViewModelDao : CompositeDao
    {

        /// <summary>
        /// 根据查询条件获取经验库集合
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public EntityList<FmeaExpElementViewModel> GetFmeaExpElements(FmeaExpElementViewModelCriteria criteria)
        {
            var query = DB.Query<FmeaExpElement>("exp");

            if (criteria.Version != null)
                query.Where(p => p.Version == criteria.Version);

            if (criteria.ParentElement.IsNotEmpty())
                query.Where(p => p.ParentElement.Contains(criteria.ParentElement));

            if (criteria.FocusElement.IsNotEmpty())
                query.Where(p => p.FocusElement.Contains(criteria.FocusElement));

            if (criteria.FmeaExperienceId != null)
                query.Where(p => p.FmeaExperienceId == criteria.FmeaExperienceId);

            // Rows that share parent, experience, focus element and version collapse into one,
            // with the smallest Id representing the group. For example, rows with Ids 7 and 12
            // under the same key become one row with Id 7.
            query.GroupBy(p => new { p.ParentElement, p.FmeaExperienceId, p.FocusElement, p.Version});
            query.Select(exp => new { Id = exp.Id.MIN(), exp.ParentElement, exp.FocusElement, exp.FmeaExperienceId, exp.Version });


            // Caller-supplied ordering replaces the default entirely. The default orders by
            // experience, then focus element, then version descending.
            if (criteria.OrderInfoList.IsNotEmpty())
                query.OrderBy(criteria.OrderInfoList);
            else
                query.OrderBy(exp => exp.FmeaExperienceId)
                     .OrderBy(p => p.FocusElement)
                     .OrderByDescending(p => p.Version);

            query.Distinct();
            // The count is taken from the full unpaged result, so it covers every page. The query
            // then runs again with PagingInfo to fetch only the current page.
            int totalCount = query.ToList().Count;
            EntityList<FmeaExpElementViewModel> entityLis = query.ToList<FmeaExpElementViewModel>(criteria.PagingInfo).AsEntityList<FmeaExpElementViewModel>();
            entityLis.SetTotalCount(totalCount);
            return entityLis;
        }

        /// <summary>
        /// 根据经验库ID、父元素、聚焦元素、版本号查询打印输出实体
        /// </summary>
        /// <param name="fmeaExpId"></param>
        /// <param name="parentElement"></param>
        /// <param name="focusElement"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public virtual FmeaExpElementViewModel GetPrintViewModel(double fmeaExpId, string parentElement, string focusElement, double? version)
        {
            // Eager-loads view properties for the header fields read below.
            var fmeaExp = RF.GetById<FmeaExperience>(fmeaExpId, new EagerLoadOptions().LoadWithViewProperty());
            // When the id is not found, an empty FmeaExperience is used, so the header fields take
            // its default values instead of dereferencing null.
            if (fmeaExp == null)
                fmeaExp = new FmeaExperience();
            // Id is set to the experience id as a string. GenerateDetailList then copies it to
            // each detail's FmeaExpId.
            FmeaExpElementViewModel fmeaExpElementDetailViewModel = new FmeaExpElementViewModel{ ParentElement = parentElement, FocusElement = focusElement, Version = version,
                ProductCode = fmeaExp?.ItemCode, ProductName = fmeaExp?.ItemName, FmeaType = fmeaExp.FmeaType, StandardName = fmeaExp.FmeaStandardName, SecurityLevel = fmeaExp.SecurityLevel, ResponsiblePersonName = fmeaExp?.ResponsiblePersonName,Id=fmeaExpId.ToString() };
            // Unlike the list query's substring match, all four key parts are compared with exact
            // equality here.
            var expElements = DB.Query<FmeaExpElement>().Where(p => p.FmeaExperienceId == fmeaExpId);
            expElements.Where(p => p.ParentElement == parentElement);
            expElements.Where(p => p.FocusElement == focusElement);
            expElements.Where(p => p.Version == version);
            EntityList<FmeaExpElement> expEleList = expElements.ToList();
            // When no element rows match, FmeaDetails is left unloaded, and the header is returned
            // alone.
            if (expEleList.IsNotEmpty())
            {
                List<double> elementIds = expEleList.Select(p => p.Id).ToList();
                // One query filtered by the collected ids replaces a separate detail query per
                // element.
                EntityList<FmeaExpElementDetail> fmeaExpElementDetails = DB.Query<FmeaExpElementDetail>().Where(p => elementIds.Contains(p.FmeaExpElementId)).ToList();//根据聚焦元素查询详细FMEA数据
                EntityList<FmeaExpElementDetailViewModel> fmeaExpElementDetailViewModels = GenerateDetailList(expEleList, fmeaExpElementDetails, (string)fmeaExpElementDetailViewModel.Id);//组装
                // LoadProperty fills the lazy FmeaDetails list directly, so reading it later does
                // not trigger a fetch.
                fmeaExpElementDetailViewModel.LoadProperty(FmeaExpElementViewModel.FmeaDetailsProperty, fmeaExpElementDetailViewModels);
            }
            return fmeaExpElementDetailViewModel;
        }

        /// <summary>
        /// 组装详细FMEA数据的ViewModel
        /// </summary>
        /// <returns></returns>
        private EntityList<FmeaExpElementDetailViewModel> GenerateDetailList(EntityList<FmeaExpElement> expElements, EntityList<FmeaExpElementDetail> detailList, string fmeaExpId)
        {
            EntityList<FmeaExpElementDetailViewModel> detailViewModelList = new EntityList<FmeaExpElementDetailViewModel>();
            // The property arrays are read once and reused for every detail row.
            PropertyInfo[] propertyInfoTargets = typeof(FmeaExpElementDetailViewModel).GetProperties();
            PropertyInfo[] propertyInfosSource = typeof(FmeaExpElementDetail).GetProperties();
            foreach (var element in expElements)
            {
                // Output is ordered by element first, then by detail order within each element.
                var temp = detailList.Where(p => p.FmeaExpElementId == element.Id).ToList();
                foreach (FmeaExpElementDetail model in temp)
                {
                    FmeaExpElementDetailViewModel fmeaExpElementDetailViewModel = new FmeaExpElementDetailViewModel();
                    SetSameProperties(propertyInfoTargets, propertyInfosSource, fmeaExpElementDetailViewModel, model);
                    // Element-level fields are written after the reflective copy, so they override
                    // any same-named values copied from the detail.
                    fmeaExpElementDetailViewModel.ParentElement = element.ParentElement;
                    fmeaExpElementDetailViewModel.FocusElement = element.FocusElement;
                    fmeaExpElementDetailViewModel.ChildElement = element.ChildElement;
                    fmeaExpElementDetailViewModel.Version = element.Version;
                    // Every detail of one element gets that element's Id. For example, element 15
                    // with three details yields three view models whose Id is "15".
                    fmeaExpElementDetailViewModel.Id = element.Id.ToString();
                    fmeaExpElementDetailViewModel.FmeaExpId = fmeaExpId;
                    detailViewModelList.Add(fmeaExpElementDetailViewModel);
                }
            }
            return detailViewModelList;
        }

        /// <summary>
        /// 把相同名称属性值赋给目标实体
        /// </summary>
        /// <param name="propertyInfoTarget"></param>
        /// <param name="propertyInfosSource"></param>
        /// <param name="target"></param>
        /// <param name="source"></param>
        private void SetSameProperties(PropertyInfo[] propertyInfoTarget, PropertyInfo[] propertyInfosSource, FmeaExpElementDetailViewModel target, FmeaExpElementDetail source)
        {
            foreach (var targetProperty in propertyInfoTarget)
            {
                // Id is assigned separately, and the element reference and its foreign key are
                // never copied.
                if ("FmeaExpElement,Id,FmeaExpElementId".Split(',').Contains(targetProperty.Name))
                    continue;
                foreach (var property in propertyInfosSource)
                {
                    // Names are compared exactly. A same-named property whose type differs would
                    // make SetValue throw an ArgumentException.
                    if (targetProperty.Name == property.Name && property.CanRead && targetProperty.CanWrite)
                    {
                        var value = property.GetValue(source);
                        targetProperty.SetValue(target, value, null);
                    }
                }
            }
        }
    }
}
