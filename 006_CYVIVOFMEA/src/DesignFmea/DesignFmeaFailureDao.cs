/*
 * Reads design FMEA failures from the data store and checks that failure descriptions stay unique
 * within one element. The DAO filters failures by element, by function, or by lists of those ids,
 * and every query eagerly loads with view-property options. It can also detach failures from
 * removed parents by clearing their parent link. The rule takes the failure's element, either
 * already loaded or fetched through DesignFmeaService, and compares descriptions against that
 * element's failure list.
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
	public class DesignFmeaFailureDao : BaseDao<DesignFmeaFailure>
        {
            public EntityList<DesignFmeaFailure> GetListByElementId(double fmeaId)
            {
                return Query().Where(p => p.DesignFmeaElementId == fmeaId).ToList(default,new EagerLoadOptions().LoadWithViewProperty());
            }

            public EntityList<DesignFmeaFailure> GetListByElementIds(List<double> ids)
            {
                return Query().Where(p => ids.Contains(p.DesignFmeaElementId)).ToList(default, new EagerLoadOptions().LoadWithViewProperty());
            }

            /// <summary>
            /// The keyword filter is added only when keyword is non-empty, as a substring match on
            /// Description, and pagingInfo is handed straight to ToList.
            /// </summary>
            public virtual EntityList<DesignFmeaFailure> GetListByFunctionId(double functionId, PagingInfo pagingInfo = null, string keyword = null)
            {

                EntityList<DesignFmeaFailure> data = Query()
               .Where(p => p.FunctionId == functionId)
               .WhereIf(keyword.IsNotEmpty(), c => c.Description.Contains(keyword))
               .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
                return data;
            }

            public EntityList<DesignFmeaFailure> GetListByFuncIds(List<double> funcIds)
            {
                EntityList<DesignFmeaFailure> data = Query()
               .Where(p => funcIds.Contains(p.FunctionId))               
               .ToList(default, new EagerLoadOptions().LoadWithViewProperty());
                return data;
            }

                /// <summary>
                /// A single update statement sets ParentFailureId to null on every failure whose
                /// parent id is in parentIds, which leaves those failures without a parent. An
                /// empty list sends no update.
                /// </summary>
                public virtual void DeleteFailureRelation(List<double> parentIds)
                {
                    if (parentIds.IsNotEmpty())
                        DB.Update<DesignFmeaFailure>().Set(p => p.ParentFailureId, default).Where(c => parentIds.Contains((double)c.ParentFailureId)).Execute();
                }
    }
    [System.ComponentModel.DisplayName("Fmea失效重复性验证规则")]
    [System.ComponentModel.Description("Fmea同一元素下失效不能重复")]
    class DesignFmeaFailureNotDuplicateRule : EntityRule<DesignFmeaFailure>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var failure = entity as DesignFmeaFailure;
            if (failure != null)
            {
                var fmea = failure.DesignFmeaElement ?? AppRuntime.Service.Resolve<DesignFmeaService>().GetById(failure.DesignFmeaElementId);
                // Excluding the same Id stops a failure that is already in the list from matching
                // itself. For example, failure 7 saved with description "X" breaks the rule only
                // if a different failure in the element also has "X".
                if (fmea.FailureList.Any(c => c.Description == failure.Description && c.Id != failure.Id))
                    e.BrokenDescription = "Fmea元素[{0}]下失效不能重复".L10nFormat(fmea.Name);
            }
        }
    }
}
