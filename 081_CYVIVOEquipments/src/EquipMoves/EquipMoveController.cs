/*
 * Serves the queries behind the move screen: pools of candidate child and parent equipment, the
 * parent of a given item, a new move number, the current user as applicant, and lookups of moves,
 * detail rows and equipment accounts. Parent and child are told apart by
 * EquipAccountSelect.TreePId: rows with a TreePId are offered as children, rows without one as new
 * parents. A child has to be chosen before the new-parent pool can be requested, because
 * GetNewParentEquip rejects a null child. The paged methods return one page as described by
 * PagingInfo and eager-load view properties so derived display columns arrive with the rows.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using System;
using System.Linq;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Equipments.EquipMoves
{
    public class EquipMoveController : DomainController
    {
        /// <summary>
        /// 获取子设备选择池
        /// </summary>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<EquipAccountSelect> GetChildEquip(PagingInfo pagingInfo, string keyword)
        {
            // Only items that already hang under a parent are offered as movable children.
            var query = this.Query<EquipAccountSelect>().Where(p => p.TreePId != null);
            if (!keyword.IsNullOrEmpty()) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            // Returns the page described by pagingInfo; LoadWithViewProperty brings view
            // properties along with the rows.
            return query.ToList(pagingInfo, new EagerLoadOptions()
                .LoadWithViewProperty()
                );
        }
        /// <summary>
        /// 获取父设备选择池
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<EquipAccountSelect> GetNewParentEquip(EquipAccount ChildEquip, PagingInfo pagingInfo, string keyword)
        {
            // With no child chosen the method throws a localized ValidationException instead of
            // returning a pool.
            if(ChildEquip != null)
            {
                // Offers only top-level items and leaves out the child's current parent; for a
                // child whose TreePId is 7, every top-level item except Id 7 is returned.
                var query = this.Query<EquipAccountSelect>().Where(p => p.TreePId == null && p.Id != ChildEquip.TreePId);
                if (!keyword.IsNullOrEmpty())
                    query.Where(p => p.Name.Contains("%" + keyword + "%"));
                return query.ToList(pagingInfo, new EagerLoadOptions()
                    .LoadWithViewProperty());
            }
            else
            {
                throw new ValidationException("请先选择子设备".L10N());
            }
            
        }
        /// <summary>
        /// 获取父设备
        /// </summary>
        public virtual EquipAccountSelect GetParentEquip(double ChildEquipId)
        {
            
                // Two lookups: the first loads the child row by id to read its TreePId, the second
                // returns the row with that id, or null when no row matches.
                var Pid = this.Query<EquipAccountSelect>().Where(p => p.Id == ChildEquipId).FirstOrDefault();
                return this.Query<EquipAccountSelect>().Where(p => p.Id == Pid.TreePId).FirstOrDefault();
        }
        /// <summary>
        /// 获取单号(档案)
        /// </summary>
        /// <returns></returns>
        public virtual string GetNo()
        {
            // Reads the NoConfig entry registered for EquipMove; a missing entry or a missing
            // BacodeRule stops the call with a ValidationException.
            NoConfigValue config = ConfigService.GetConfig(new NoConfig(), typeof(EquipMove));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到设备移动单号配置项,请检查规则配置".L10N());
            // Requests a single segment (count 1) from the configured number rule and returns the
            // first value, or null if none is produced.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1, null).FirstOrDefault();
        }
        /// <summary>
        /// 获取当前用户
        /// </summary>
        /// <returns></returns>
        public virtual Employee GetApplicantId()
        {
            // Matches the logged-in identity against Employee ids and returns the Employee itself
            // despite the method name, or null when no employee has that id.
            var query = this.Query<Employee>().Where(p => p.Id == AppRuntime.IdentityId);
            return query.FirstOrDefault();
        }
        /// <summary>
        /// 获取设备移动单集合
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<EquipMove> GetEquipMove(double Id)
        {
            // Returns a list rather than one entity; it is empty when no move has the given Id.
            return this.Query<EquipMove>().Where(p => p.Id == Id).ToList();
        }
        /// <summary>
        /// 获取明细表集合
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<EquipMoveDetail> GetEquipMoveDetail(double Id)
        {
            // Matches on the detail row's own Id, not on EquipMoveId.
            return this.Query<EquipMoveDetail>().Where(p => p.Id == Id).ToList();
        }
        /// <summary>
        /// 获取设备台账
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<EquipAccount> GetEquipAccountList(PagingInfo pagingInfo, string key)
        {
            var query = this.Query<EquipAccount>();
            // A null key leaves the query unfiltered, so every equipment account is paged.
            if(key != null)
            {
                query.Where(p => p.Name.Contains("%" + key + "%"));
            }
            return query.ToList(pagingInfo, new EagerLoadOptions()
                .LoadWithViewProperty()
                );
        }
    }
}
