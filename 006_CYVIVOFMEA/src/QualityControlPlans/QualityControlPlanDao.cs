/*
 * Reads quality control plans from storage on top of the BaseDao query support. It offers a lookup
 * by element code and version, two ways to find the latest version for an element and item, and
 * the filtered, paged search driven by QualityControlPlanCriteria. The two GetVerson overloads
 * differ on an empty result: the id overload returns null, and the code overload returns 1.0.
 */
using CYVIVO;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.FMEA.QualityControlPlans
{
  public class QualityControlPlanDao : BaseDao<QualityControlPlan>
  {
    /// <summary>
    /// Returns the first plan whose ElementCode and Version both match exactly, or null when none
    /// does.
    /// </summary>
    public virtual QualityControlPlan Get(string elementCode, double verson)
    {
      return this.Query().Where((Expression<Func<QualityControlPlan, bool>>) (c => c.ElementCode == elementCode && c.Version == verson)).FirstOrDefault<QualityControlPlan>((EagerLoadOptions) null);
    }

    public virtual double? GetVerson(double? fmeaElementId, double itemId)
    {
      // Grouping by Version and selecting only that column returns each distinct version once, and
      // the highest is then taken in memory. With versions 1.0, 2.0 and 2.0 stored, the result is
      // 2.0.
      EntityList<QualityControlPlan> entityList = this.Query().Where((Expression<Func<QualityControlPlan, bool>>) (c => c.FmeaElementId == fmeaElementId && c.ItemId == itemId)).GroupBy((Expression<Func<QualityControlPlan, object>>) (c => c.Version)).Select((Expression<Func<QualityControlPlan, object>>) (c => c.Version)).ToList<QualityControlPlan>((PagingInfo) null, (EagerLoadOptions) null);
      // Max over double? skips nulls and returns null for an empty list, so no matching plan gives
      // null.
      return entityList == null ? new double?() : entityList.Max<QualityControlPlan>((Func<QualityControlPlan, double?>) (c => c.Version));
    }

    public virtual double? GetVerson(string elementCode, double itemId)
    {
      EntityList<QualityControlPlan> entityList = this.Query().Where((Expression<Func<QualityControlPlan, bool>>) (c => c.ElementCode == elementCode && c.ItemId == itemId)).GroupBy((Expression<Func<QualityControlPlan, object>>) (c => c.Version)).Select((Expression<Func<QualityControlPlan, object>>) (c => c.Version)).ToList<QualityControlPlan>((PagingInfo) null, (EagerLoadOptions) null);
      double? nullable = entityList == null ? new double?() : entityList.Max<QualityControlPlan>((Func<QualityControlPlan, double?>) (c => c.Version));
      // Falls back to 1.0 when no plan matches or every version is null, so callers cannot tell an
      // empty result from a stored 1.0.
      return new double?(nullable.GetValueOrDefault(1.0));
    }

    public virtual EntityList<QualityControlPlan> GetList(QualityControlPlanCriteria criteria, PagingInfo pagingInfo)
    {
      IEntityQueryer<QualityControlPlan> query = this.Query();
      query.WhereIf<QualityControlPlan>(!criteria.Code.IsNullOrEmpty(), (Expression<Func<QualityControlPlan, bool>>) (p => p.Code.Contains(criteria.Code)));
      query.WhereIf<QualityControlPlan>(!criteria.FocusElementCode.IsNullOrEmpty(), (Expression<Func<QualityControlPlan, bool>>) (p => p.ElementCode.Contains(criteria.FocusElementCode)));
      query.WhereIf<QualityControlPlan>(!criteria.FocusElement.IsNullOrEmpty(), (Expression<Func<QualityControlPlan, bool>>) (p => p.ElementName.Contains(criteria.FocusElement)));
      bool hasItem = criteria.ItemId.HasValue && criteria.ItemId.GetValueOrDefault() != 0.0;
      query.WhereIf<QualityControlPlan>(hasItem, (Expression<Func<QualityControlPlan, bool>>) (p => p.ItemId == criteria.ItemId));
      query.WhereIf<QualityControlPlan>(criteria.ControlPlanSourceType.HasValue, (Expression<Func<QualityControlPlan, bool>>) (p => p.ControlPlanSourceType == criteria.ControlPlanSourceType));
      // Bounds are inclusive and each side applies only when set, so a range with only BeginValue
      // means on or after that moment.
      query.WhereIf<QualityControlPlan>(criteria.CreateTime.BeginValue.HasValue, (Expression<Func<QualityControlPlan, bool>>) (p => p.CreateDate >= criteria.CreateTime.BeginValue));
      query.WhereIf<QualityControlPlan>(criteria.CreateTime.EndValue.HasValue, (Expression<Func<QualityControlPlan, bool>>) (p => p.CreateDate <= criteria.CreateTime.EndValue));
      query.WhereIf<QualityControlPlan>(criteria.UpdateTime.BeginValue.HasValue, (Expression<Func<QualityControlPlan, bool>>) (p => p.UpdateDate >= criteria.UpdateTime.BeginValue));
      query.WhereIf<QualityControlPlan>(criteria.UpdateTime.EndValue.HasValue, (Expression<Func<QualityControlPlan, bool>>) (p => p.UpdateDate <= criteria.UpdateTime.EndValue));
      EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
      // Loads view properties along with the list, so ItemName is filled on the returned plans.
      eagerLoadOptions.LoadWithViewProperty();
      return query.ToList(pagingInfo, eagerLoadOptions);
    }
  }
}
