/*
 * Builds a list of TargetValueViewModel rows from the members of an enum type whose name arrives
 * as a string. The enum is read through EnumViewModel.GetByEnumType. Each member becomes one row:
 * its value as text goes to EnumKey and its label to EnumValue. When paging info is given, the
 * rows can be filtered by keyword and are then cut to one page, with the total count set from the
 * whole filtered list. Without paging info, every member is returned and the keyword is ignored.
 */
using System.Linq.Expressions;
using System.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.Common.AssignPrograms.Daos;
using CYVIVO.APS.Kitting.Common.AssignPrograms;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;

namespace CYVIVO.APS.Kitting.Common.AssignPrograms.Services
{
    public class TargetValueService : DomainService
    {
        private readonly TargetValueDao _targetValueDao;

        public TargetValueService(TargetValueDao targetValueDao)
        {
            _targetValueDao = targetValueDao;
        }

        /// <summary>
        /// 根据类型查询TargetValueViewModel集合
        /// </summary>
        public virtual EntityList<TargetValueViewModel> GetTargetValueViewModelList(string targetType, PagingInfo page, string keyword = null)
        {
            // Type.GetType resolves a type by name and returns null when it cannot find it, so
            // targetType must be a name that this lookup can resolve.
            Type valueType = Type.GetType(targetType);
            EntityList<TargetValueViewModel> entities = new EntityList<TargetValueViewModel>();
            List<EnumViewModel> list = EnumViewModel.GetByEnumType(valueType);
            if (page != null)
            {
                if (!string.IsNullOrWhiteSpace(keyword))
                {
                    // A member is kept when its label or its value text contains the keyword;
                    // string.Contains here is case-sensitive.
                    List<TargetValueViewModel> allList = list.Where(p => p.Label.Contains(keyword) || p.EnumValue.ToString().Contains(keyword)).Select(p => new TargetValueViewModel()
                    {
                        EnumKey = p.EnumValue.ToString(),
                        EnumValue = p.Label,
                    }).ToList();
                    // PageNumber is treated as 1-based; for example, PageNumber 2 with PageSize 10
                    // skips 10 rows and takes the next 10.
                    List<TargetValueViewModel> ddd = allList.Skip((page.PageNumber - 1) * page.PageSize).Take(page.PageSize).ToList();
                    entities.AddRange(ddd);
                    // The total is the count before paging, so the caller can work out how many
                    // pages there are.
                    entities.SetTotalCount(allList.Count);
                }
                else
                {
                    List<TargetValueViewModel> allList = list.Select(p => new TargetValueViewModel()
                    {
                        EnumKey = p.EnumValue.ToString(),
                        EnumValue = p.Label,
                    }).ToList();
                    List<TargetValueViewModel> ddd = allList.Skip((page.PageNumber - 1) * page.PageSize).Take(page.PageSize).ToList();
                    entities.AddRange(ddd);
                    entities.SetTotalCount(allList.Count);
                }
            }
            else
            {
                // With no paging info, no keyword filter is applied and every enum member is
                // added.
                foreach (var item in list)
                {
                    TargetValueViewModel targetValueViewModel = new TargetValueViewModel()
                    {
                        EnumKey = item.EnumValue.ToString(),
                        EnumValue = item.Label,
                    };
                    entities.Add(targetValueViewModel);
                }
            }

            return entities;
        }

    }
}
