/*
 * Reads design FMEA key features and enforces unique descriptions per element. Features of one
 * element are fetched through a join with DesignFmeaElement. Features can be detached from removed
 * parents by nulling their parent link. The rule checks a feature's description against its
 * element's feature list, and fetches the element through DesignFmeaService when it is not already
 * loaded.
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
	public class DesignFmeaFeatureDao : BaseDao<DesignFmeaFeature>
    {
        public EntityList<DesignFmeaFeature> GetListByElementId(double elementId, PagingInfo pagingInfo = null, string keyword = null)
        {
            // The join condition links each feature to its element and also pins that element to
            // elementId, so only features of that single element come back.
            var total = Query().Join<DesignFmeaElement>((dff, dfe) => dff.DesignFmeaElementId == dfe.Id && dfe.Id == elementId);
            if (!string.IsNullOrEmpty(keyword))
                total.Where(c => c.Description.Contains(keyword));
            return total.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

            public virtual void DeleteFeatureRelation(List<double> parentIds)
            {
                // One statement sets ParentFeatureId to null on every feature whose parent id is
                // listed. An empty list sends no update.
                if (parentIds.IsNotEmpty())
                    DB.Update<DesignFmeaFeature>().Set(p => p.ParentFeatureId, default).Where(c => parentIds.Contains((double)c.ParentFeatureId)).Execute();
            }
    }
    [System.ComponentModel.DisplayName("Fmea特性重复性验证规则")]
    [System.ComponentModel.Description("Fmea同一元素下特性不能重复")]
    class DesignFmeaFeatureNotDuplicateRule : EntityRule<DesignFmeaFeature>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var feature = entity as DesignFmeaFeature;
            if (feature != null)
            {
                var fmea= feature.DesignFmeaElement ?? AppRuntime.Service.Resolve<DesignFmeaService>().GetById(feature.DesignFmeaElementId);
                // Excluding the same Id lets an existing feature be saved unchanged without
                // colliding with its own entry in FeatureList.
                if (fmea.FeatureList.Any(c => c.Description == feature.Description && c.Id != feature.Id))
                    e.BrokenDescription = "Fmea元素[{0}]下特性不能重复".L10nFormat(fmea.Name);
            }
        }
    }
}
