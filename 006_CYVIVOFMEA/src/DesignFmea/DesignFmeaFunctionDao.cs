/*
 * Reads design FMEA functions and keeps function names unique per element. Queries select
 * functions by element, by one feature with optional paging and keyword, or by a list of features,
 * and all of them eagerly load view properties such as FmeaType. DeleteFunctionRelation detaches
 * child functions from removed parents. The rule compares Function text against the element's
 * function list, fetching the element through DesignFmeaService when it is not already loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.DesignFmea
{ 
	public class DesignFmeaFunctionDao : BaseDao<DesignFmeaFunction>
    {
        public EntityList<DesignFmeaFunction> GetListByElementId(double elementId)
        {
            return Query().Where(p => p.DesignFmeaElementId == elementId).ToList(default,new EagerLoadOptions().LoadWithViewProperty());
        }

            public EntityList<DesignFmeaFunction> GetListByFeatureId(double featureId, PagingInfo pagingInfo = null, string keyword = null)
            {
                // The keyword filter is applied only when keyword is non-empty, as a substring
                // match on the Function text. For example, "seal" matches "seal tightness" among
                // the functions of featureId.
                return Query().Where(p => p.FeatureId == featureId).WhereIf(keyword.IsNotEmpty(), p => p.Function.Contains(keyword)).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            }

            public EntityList<DesignFmeaFunction> GetListByFeatureIds(List<double> featureIds)
            {
                // Fetches the functions of several features in one query rather than issuing one
                // query per feature.
                return Query().Where(p => featureIds.Contains(p.FeatureId)).ToList(default, new EagerLoadOptions().LoadWithViewProperty());
            }

                public virtual void DeleteFunctionRelation(List<double> parentIds)
                {
                    if (parentIds.IsNotEmpty())
                    {
                        // Sets ParentFunctionId to null on each function that points to a listed
                        // parent. An empty list sends no update.
                        DB.Update<DesignFmeaFunction>().Set(p => p.ParentFunctionId, default).Where(c => parentIds.Contains((double)c.ParentFunctionId)).Execute();
                    }
                }
    }
    [System.ComponentModel.DisplayName("Fmea功能重复性验证规则")]
    [System.ComponentModel.Description("Fmea同一元素下功能不能重复")]
    class DesignFmeaFunctionNotDuplicateRule : EntityRule<DesignFmeaFunction>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var function = entity as DesignFmeaFunction;
            if (function != null)
            {
                var fmea = function.DesignFmeaElement ?? AppRuntime.Service.Resolve<DesignFmeaService>().GetById(function.DesignFmeaElementId);
                // Uniqueness is judged on the Function text, not on Description. Excluding the
                // same Id stops a function from matching itself when it is edited.
                if (fmea.FunctionList.Any(c => c.Function == function.Function && c.Id != function.Id))
                    e.BrokenDescription = "Fmea元素[{0}]下功能不能重复".L10nFormat(fmea.Name);
            }
        }
    }
}
