/*
 * Serves reads and a few writes for equipment accounts, their units, unit items and maintenance
 * projects, and for equipment models, using the Query and DB access inherited from
 * DomainController. Single-record readers end in FirstOrDefault. List readers end in ToList with
 * LoadWithViewProperty eager loading, unpaged unless a criteria object supplies PagingInfo.
 * Criteria searches call Where only for the fields that are set, then order and page by the
 * criteria's own OrderInfoList and PagingInfo. UpdateEquipAccount writes with one bulk update by
 * id. SaveUnitItemList loads an account's units, adds the items their model units list, and saves
 * them. EquipModelCriteria.Fetch calls into this controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Equipments.Models;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments
{
    /// <summary>
    /// 设备台账与设备型号服务
    /// </summary>
    public partial class EquipController : DomainController
    {
        #region 设备台账

        /// <summary>
        /// 按条件取一条设备台账
        /// </summary>
        public virtual EquipAccount GetEquipAccount(Expression<Func<EquipAccount, bool>> predicate)
        {
            // FirstOrDefault gives null when nothing matches; no ordering is applied, so with
            // several matches this code does not fix which one is returned.
            return Query<EquipAccount>().Where(predicate).FirstOrDefault();
        }

        /// <summary>
        /// 按设备编码取设备台账
        /// </summary>
        public virtual EquipAccount GetEquipAccountsByCode(string code)
        {
            // Exact match on Code, unlike the substring match in the criteria search; null when no
            // account has that code.
            return Query<EquipAccount>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按条件取设备台账列表
        /// </summary>
        public virtual EntityList<EquipAccount> GetEquipAccountsByExpression(Expression<Func<EquipAccount, bool>> predicate)
        {
            // The predicate is passed through unchanged and paging is null, so every matching
            // account is returned.
            return Query<EquipAccount>().Where(predicate).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按Id取设备台账列表
        /// </summary>
        public virtual EntityList<EquipAccount> GetEquipAccountList(List<double> ids)
        {
            // ids is used through Contains inside the predicate, so the whole list is resolved by
            // one query.
            return Query<EquipAccount>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按Id取设备台账列表
        /// </summary>
        public virtual EntityList<EquipAccount> GetEquipAccountsByIds(List<double> ids)
        {
            // Delegates to GetEquipAccountList, so an override of that virtual method also changes
            // this one.
            return GetEquipAccountList(ids);
        }

        /// <summary>
        /// 按设备型号取设备台账列表
        /// </summary>
        public virtual EntityList<EquipAccount> GetEquipAccountsByModelIds(List<double> modelIds)
        {
            // Matches on EquipModelId, so accounts of all the listed models come back together in
            // one unpaged list.
            return Query<EquipAccount>().Where(p => modelIds.Contains(p.EquipModelId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 设备台账查询
        /// </summary>
        public virtual EntityList<EquipAccount> GetEquipAccountsByCriteria(EquipAccountCriteria criteria)
        {
            var query = Query<EquipAccount>();
            // Text criteria take part only when non-empty; Code, Name, ModelCode and ModelName are
            // substring matches, while TypeCategory is an exact match.
            if (!string.IsNullOrEmpty(criteria.Code))
                query.Where(p => p.Code.Contains(criteria.Code));
            if (!string.IsNullOrEmpty(criteria.Name))
                query.Where(p => p.Name.Contains(criteria.Name));
            // Nullable ids and flags take part only when HasValue; WorkShopId and ProcessId are
            // compared as nullable values.
            if (criteria.WorkShopId.HasValue)
                query.Where(p => p.WorkShopId == criteria.WorkShopId);
            if (criteria.ProcessId.HasValue)
                query.Where(p => p.ProcessId == criteria.ProcessId);
            // This filter and the model filters below navigate from the account to its EquipModel
            // and on to the model's EquipType.
            if (!string.IsNullOrEmpty(criteria.TypeCategory))
                query.Where(p => p.EquipModel.EquipType.TypeCategory == criteria.TypeCategory);
            if (!string.IsNullOrEmpty(criteria.ModelCode))
                query.Where(p => p.EquipModel.Code.Contains(criteria.ModelCode));
            if (!string.IsNullOrEmpty(criteria.ModelName))
                query.Where(p => p.EquipModel.Name.Contains(criteria.ModelName));
            if (criteria.State.HasValue)
                query.Where(p => p.State == criteria.State.Value);
            // IsCalibrationEquip is compared with the equipment type's IsCheck flag.
            if (criteria.IsCalibrationEquip.HasValue)
                query.Where(p => p.EquipModel.EquipType.IsCheck == criteria.IsCalibrationEquip.Value);
            // Either bound may be set alone, and both are inclusive: with only BeginValue set, the
            // condition is CreateDate >= BeginValue.
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue)
                    query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
                if (criteria.CreateDate.EndValue.HasValue)
                    query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            }
            // Ordering and paging both come from the criteria object, so the same filters can
            // return different pages.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 更新设备台账使用状态
        /// </summary>
        public virtual void UpdateEquipAccount(AccountUseState useState, double peopleId, List<double> ids)
        {
            // A single bulk update that does not load the entities: UseState, UpdateBy and
            // UpdateDate are written for each row whose Id is in ids. UpdateDate takes the local
            // DateTime.Now of the running process.
            DB.Update<EquipAccount>()
                .Set(f => f.UseState, useState)
                .Set(f => f.UpdateBy, peopleId)
                .Set(f => f.UpdateDate, DateTime.Now)
                .Where(w => ids.Contains(w.Id))
                .Execute();
        }

        /// <summary>
        /// 取设备台账的保养项目
        /// </summary>
        public virtual EntityList<EquipAccountMaintainProject> GetMaintainProjectsOfAccounts(List<double> equipAccountIds)
        {
            // Unpaged; returns the maintenance projects of every listed account in one list.
            return Query<EquipAccountMaintainProject>().Where(p => equipAccountIds.Contains(p.EquipAccountId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按设备台账与项目明细取设备台账保养项目
        /// </summary>
        public virtual EntityList<EquipAccountMaintainProject> GetProjectByAccountAndDetailId(List<double> equipAccountIds, List<double> projectDetailIds)
        {
            // The two lists are checked independently, so any combination matches: accounts {1, 2}
            // with details {10, 20} also return the row for account 1 and detail 20.
            return Query<EquipAccountMaintainProject>()
                .Where(p => equipAccountIds.Contains(p.EquipAccountId) && projectDetailIds.Contains(p.ProjectDetailId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按保养计划查询条件取设备台账
        /// </summary>
        public virtual EntityList<EquipAccount> GetEquipAccountsByMaintainPlanCriteria(MaintainPlanCriteria criteria)
        {
            // Only EquipCode (substring), WorkShopId and ProcessId are read from
            // MaintainPlanCriteria, plus its ordering and paging.
            var query = Query<EquipAccount>();
            if (!string.IsNullOrEmpty(criteria.EquipCode))
                query.Where(p => p.Code.Contains(criteria.EquipCode));
            if (criteria.WorkShopId.HasValue)
                query.Where(p => p.WorkShopId == criteria.WorkShopId);
            if (criteria.ProcessId.HasValue)
                query.Where(p => p.ProcessId == criteria.ProcessId);
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion

        #region 单元组成

        /// <summary>
        /// 按Id取设备台账单元
        /// </summary>
        public virtual EquipAccountUnit GetEquipAccountUnitById(double id)
        {
            // Null when no unit has this id.
            return Query<EquipAccountUnit>().Where(p => p.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// 取设备台账的单元
        /// </summary>
        public virtual EntityList<EquipAccountUnit> GetUnitsOfAccounts(List<double> equipAccountIds)
        {
            // SaveUnitItemList also reads units through this method.
            return Query<EquipAccountUnit>().Where(p => equipAccountIds.Contains(p.EquipAccountId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 取设备台账单元组成物料
        /// </summary>
        public virtual EntityList<EquipAccountUnitItem> GetUnitItemsOfAccountId(double equipAccountId)
        {
            // Two round trips: the account's unit ids are loaded into memory first, then the items
            // whose UnitId is among them. An account with no units gives an empty id list.
            var unitIds = Query<EquipAccountUnit>().Where(p => p.EquipAccountId == equipAccountId).ToList().Select(p => p.Id).ToList();
            return Query<EquipAccountUnitItem>().Where(p => unitIds.Contains(p.UnitId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按设备型号的单元组成，补齐设备台账各单元的物料列表
        /// </summary>
        public virtual void SaveUnitItemList(double equipAccountId)
        {
            // A missing account ends the method with nothing saved.
            var account = Query<EquipAccount>().Where(p => p.Id == equipAccountId).FirstOrDefault();
            if (account == null) return;
            // These loaded units are the objects whose BomList is extended below and passed to
            // Save.
            var units = GetUnitsOfAccounts(new List<double> { equipAccountId });
            // With no units there is nothing to fill, and Save is not called.
            if (units.Count == 0) return;
            // The model's units and then all of their items are loaded up front and matched in
            // memory inside the loop.
            var modelUnits = Query<EquipModelUnit>().Where(p => p.EquipModelId == account.EquipModelId).ToList();
            var modelUnitIds = modelUnits.Select(p => p.Id).ToList();
            var modelItems = Query<EquipModelUnitItem>().Where(p => modelUnitIds.Contains(p.UnitId)).ToList();
            foreach (var unit in units)
            {
                // Account and model units are paired by EquipUnitId. Only the first matching model
                // unit is used, and an account unit with no counterpart is skipped.
                var modelUnit = modelUnits.FirstOrDefault(m => m.EquipUnitId == unit.EquipUnitId);
                if (modelUnit == null) continue;
                foreach (var modelItem in modelItems.Where(i => i.UnitId == modelUnit.Id))
                {
                    // Items already in BomList are skipped, and new items go into the same list,
                    // so an item listed twice by the model is added once. For example, model items
                    // A, B and C with a BomList holding A add B and C. Items missing from the
                    // model are never removed.
                    if (unit.BomList.Any(b => b.ItemId == modelItem.ItemId)) continue;
                    // Only ItemId is set on the new item.
                    unit.BomList.Add(new EquipAccountUnitItem { ItemId = modelItem.ItemId });
                }
            }
            // Every loaded unit is passed to Save, including units that gained no items.
            Save(units);
        }

        #endregion

        #region 设备型号

        /// <summary>
        /// 按Id取设备型号
        /// </summary>
        public virtual EntityList<EquipModel> GetEquipModels(List<double> ids)
        {
            // Unpaged lookup of models by id.
            return Query<EquipModel>().Where(p => ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按Id取设备型号
        /// </summary>
        public virtual EntityList<EquipModel> GetEquipModelsOfModels(List<double> modelIds)
        {
            // Delegates to GetEquipModels, so an override of that method also changes this one.
            return GetEquipModels(modelIds);
        }

        /// <summary>
        /// 按设备类型分类与关键字(编码/名称)分页取设备型号
        /// </summary>
        public virtual EntityList<EquipModel> GetEquipModelsOfType(string typeCategory, string keyword, PagingInfo pagingInfo)
        {
            // The type category filter is always built, even for a null or empty typeCategory,
            // while keyword is used only when non-empty and matches either code or name as a
            // substring. No ordering is set before paging.
            var query = Query<EquipModel>().Where(p => p.EquipType.TypeCategory == typeCategory);
            if (!string.IsNullOrEmpty(keyword))
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 设备型号的校验项目
        /// </summary>
        public virtual EntityList<EquipModelVerifyProject> GetEquipModelVerifyProjects(double equipModelId)
        {
            // Unlike the other list readers here, this passes no eager-load options.
            return Query<EquipModelVerifyProject>().Where(p => p.EquipModelId == equipModelId).ToList();
        }

        /// <summary>
        /// 设备型号查询
        /// </summary>
        public virtual EntityList<EquipModel> GetEquipModelsByCriteria(EquipModelCriteria criteria)
        {
            // Same pattern as the account search: Code and Name are substring matches used only
            // when non-empty, and TypeCategory is an exact match.
            var query = Query<EquipModel>();
            if (!string.IsNullOrEmpty(criteria.Code))
                query.Where(p => p.Code.Contains(criteria.Code));
            if (!string.IsNullOrEmpty(criteria.Name))
                query.Where(p => p.Name.Contains(criteria.Name));
            if (!string.IsNullOrEmpty(criteria.TypeCategory))
                query.Where(p => p.EquipType.TypeCategory == criteria.TypeCategory);
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion
    }
}
