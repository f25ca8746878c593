/*
 * Manages standard craft cards: filtered and paged lookup, loading by id lists, code generation
 * from a configured number rule, import, and a status workflow of submit, audit and reject. The
 * submit, audit and reject methods share one pattern. They load the cards with
 * GetStandardCraftCards(List<double>), check the state of the whole batch first, then change each
 * card in memory and save them all in one transaction on the "master" connection. Audit also marks
 * the older versions of each audited code as history. Import works on the "MES" connection and
 * first removes pending drafts that have the same codes.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MES.StandardCraftCards.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.StandardCraftCards
{
	//工艺卡信息维护
	public partial class StandardCraftCardController : DomainController
	{
        #region  标准工艺卡
        /// <summary>
        /// 分页获取标准工艺卡列表
        ///</summary>
        ///<param name="criteria">查询条件</param>
        ///<returns>实体列表</returns>
        public virtual EntityList<StandardCraftCard> GetStandardCraftCards( StandardCraftCardCriteria criteria )
        {
            // Conditions are added to the same query object one after another, and each one
            // narrows the result further.
            var query = Query<StandardCraftCard>();
            if( !criteria.Code.IsNullOrEmpty() )
            {
                // The code is wrapped in percent signs for a contains-style match, so "AB" becomes
                // "%AB%".
                string code= "%{0}%".FormatArgs( criteria.Code );
                query.Where( p => p.Code.Contains( code ) );
            }
            if( !criteria.Name.IsNullOrEmpty() )
            {
                string name = "%{0}%".FormatArgs( criteria.Name );
                query.Where( p => p.Name.Contains( name ) );
            }
            if( criteria.ProcessId.HasValue )
            {
                query.Where( p => p.ProcessId == criteria.ProcessId );
            }

            if(criteria.ResourceId.HasValue)
            {
                query.Where(p => p.ResourceId == criteria.ResourceId);
            }
            if( criteria.State.HasValue )
            {
                query.Where( p => p.State == criteria.State.Value );
            }
            // History versions are excluded only when the criteria say No explicitly. Any other
            // value leaves them in the result.
            if( criteria.IsContainHistoryVer == YesNo.No )
            {
                query.Where( p => p.IsHistoryVer == false );
            }
            if( criteria.ItemId.HasValue )
            {
                var itemId = criteria.ItemId.Value;
                // The join keeps only cards that have a CraftCardItem line for the requested item.
                query.Join<CraftCardItem>( ( x, y ) => x.Id == y.CraftCardId && y.ItemId == itemId );
            }

            // View properties are loaded eagerly, and the sort order and paging come from the
            // criteria.
            var eagerOptions = new EagerLoadOptions();
            eagerOptions.LoadWithViewProperty();
            query.OrderBy( criteria.OrderInfoList );

            return query.ToList( criteria.PagingInfo, eagerOptions );
        }

        /// <summary>
        /// Matches both code and version. Returns null when no card has that pair.
        /// </summary>
        public virtual StandardCraftCard GetStandardCraftCard(string code,decimal version)
        {
            return Query<StandardCraftCard>().Where(p=>p.Code==code&&p.Version==version).FirstOrDefault();
        }
        /// <summary>
        /// 获取所有标准工艺卡
        /// 分页查询并合并结果
        /// </summary>
        /// <returns>所有标准工艺卡的列表</returns>
        public virtual EntityList<StandardCraftCard> GetAllStandardCraftCards()
        {
            // Counts every card first, then reads 5000 per page. For example, 12001 records give
            // Ceiling(12001/5000.0) = 3 pages. Zero records skip the loop and return an empty
            // list.
            var query = DB.Query<StandardCraftCard>(null);

            int totalRecord = query.Count();

            EntityList<StandardCraftCard> list = new EntityList<StandardCraftCard>();
            //5000一页查询
            for (int i = 0; i < Math.Ceiling(totalRecord / 5000.0d); i++)
            {
                // The dividing by 5000.0d is floating point. With integer division, 12001/5000
                // would give 2, and the last 2001 rows would never be read.
                PagingInfo pagingInfo = new PagingInfo() { PageNumber = i + 1, TotalCount = totalRecord, PageSize = 5000 };
                list.AddRange(query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty()));
            }

            return list;

        }
        /// <summary>
        /// SplitContains calls the lambda with subsets of the ids, and each call loads those cards
        /// together with their view properties.
        /// </summary>
        public virtual EntityList<StandardCraftCard> GetStandardCraftCardByIds(List<double> ids)
        {
            return ids.SplitContains(
                (tmpIds) =>
                {
                   return Query<StandardCraftCard>()
                    .Where(p => tmpIds.Contains(p.Id))
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                });
        }
        public virtual CraftCardEquPara GetCraftCardEquPara(double Id,double accountid,string code)
        {
            // Needs the card id, the equipment account id and the parameter code to all match.
            // Returns null if nothing matches.
            return Query<CraftCardEquPara>().Where(p=>p.CraftCardId==Id&&p.EquipAccountId==accountid&&p.PararCode==code).FirstOrDefault();

        }
        //生成标准工艺卡编码
        public virtual string GetStandardCraftCardCode(StandardCraftCard entity)
        {

          // The configuration is looked up by the StandardCraftCard type. A missing configuration
          // or a missing rule throws before any number is generated.
          var NoConfig = CYVIVO.Common.Configs.ConfigService.GetConfig<CYVIVO.Common.Configs.CommonConfigs.NoConfigValue>(new CYVIVO.Common.Configs.CommonConfigs.NoConfig(), typeof(StandardCraftCard));
          if (NoConfig == null || NoConfig.BacodeRule == null) throw new ValidationException("未找到标准工艺卡编码生成规则,请检查规则配置".L10N());
          // Asks the number rule for a single segment, with the entity as context. Returns null if
          // the rule yields nothing.
          string Code = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(NoConfig.BacodeRule.Id, 1, entity).FirstOrDefault();

          return Code;
        }
        //工艺卡保存前,检查工艺卡状态
        public virtual void OnSavingStandardCraftCard(List<double> idList)
        { 
           // One card outside ToBeSumbit or Reject fails the whole batch. This method only checks
           // and changes nothing.
           var standardCraftCards= GetStandardCraftCards(idList);
            if (standardCraftCards.Any(p => p.State != CraftCardState.ToBeSumbit && p.State != CraftCardState.Reject))
            {
                throw new ValidationException("只有状态为【待提交】、【已驳回】的数据才能提交".L10N());
            }
        }
        /// <summary>
        /// 批量获取工艺卡信息
        ///</summary>
        ///<param name="idList">工艺卡Id列表</param>
        ///<returns>列表</returns>
        public virtual EntityList<StandardCraftCard> GetStandardCraftCards(List<double> idList)
        {

            // The same chunked lookup as GetStandardCraftCardByIds but without eager loading. The
            // submit, audit and reject methods use it to load their batch.
            return idList.SplitContains(
                (ids) =>
                {             
                    return Query<StandardCraftCard>()
                    .Where(p => ids.Contains(p.Id))
                    .ToList();
                });
        }
        /// <summary>
        /// 批量提交工艺卡
        ///</summary>
        ///<param name="idList">工艺卡Id列表</param>
        public virtual void SubmitCraftCards(List<double> idList)
        {
           var standardCraftCards= GetStandardCraftCards(idList);
            // The state rule is checked for the whole batch before any field is checked.
            if (standardCraftCards.Any(p => p.State != CraftCardState.ToBeSumbit && p.State != CraftCardState.Reject))
            {
                throw new ValidationException("只有状态为【待提交】、【驳回】的数据才能提交".L10N());
            }
            foreach (var standardCraftCard in standardCraftCards)
            {
                // The first card that fails a required-field check throws. Because saving comes
                // after this loop, nothing reaches the database then, even though earlier cards
                // were already changed in memory.
                if (!standardCraftCard.Code.IsNotEmpty())
                {
                    throw new ValidationException("工艺卡编码必填".L10nFormat(standardCraftCard.Code));
                }
                if (!standardCraftCard.Name.IsNotEmpty())
                {
                    throw new ValidationException("工艺卡名称必填".L10nFormat(standardCraftCard.Code));
                }
                if (standardCraftCard.ResourceId <= 0)
                {
                    throw new ValidationException("工艺卡:{0}的的产线必填".L10nFormat(standardCraftCard.Code));
                }
                if (standardCraftCard.ProcessId <= 0)
                {
                    throw new ValidationException("工艺卡:{0}的的工序必填".L10nFormat(standardCraftCard.Code));
                }
                standardCraftCard.State = CraftCardState.ToBeAudit;
            }

            // Complete commits the save. If Save throws, the scope is disposed without Complete
            // and the changes are not committed.
            using (var trans = DbAccesserFactory.TransactionScope( connectionInfo: "master" , isolationLevel: System.Data.IsolationLevel.Unspecified ))
            {
                RepositoryFactory.Save(standardCraftCards);

                trans.Complete();
            }
        }
        /// <summary>
        /// 批量审核工艺卡
        ///</summary>
        ///<param name="idList">工艺卡Id列表</param>
        public virtual void AuditCraftCards(List<double> idList)
        {
           var standardCraftCards= GetStandardCraftCards(idList);
            // Only cards waiting for audit can be audited, and one card in any other state blocks
            // the whole batch.
            if (standardCraftCards.Any(p => p.State != CraftCardState.ToBeAudit))
            {
                throw new ValidationException("只有状态为【待审核】的数据才能审核".L10N());
            }
            // The database server's time is read once, so every card in the batch gets the same
            // audit date.
            var date = RepositoryFactory.Find<StandardCraftCard>().GetDbTime();
            var identityId = AppRuntime.IdentityId;
            foreach (var standardCraftCard in standardCraftCards)
            {
                if (!standardCraftCard.Code.IsNotEmpty())
                {
                    throw new ValidationException("工艺卡编码必填".L10nFormat(standardCraftCard.Code));
                }
                if (!standardCraftCard.Name.IsNotEmpty())
                {
                    throw new ValidationException("工艺卡名称必填".L10nFormat(standardCraftCard.Code));
                }
                if (standardCraftCard.ResourceId <= 0)
                {
                    throw new ValidationException("工艺卡:{0}的的产线必填".L10nFormat(standardCraftCard.Code));
                }
                if (standardCraftCard.ProcessId <= 0)
                {
                    throw new ValidationException("工艺卡:{0}的的工序必填".L10nFormat(standardCraftCard.Code));
                }
                standardCraftCard.State = CraftCardState.Audited;
                standardCraftCard.AuditById = identityId;
                standardCraftCard.AuditDate = date;
            }

            using (var trans = DbAccesserFactory.TransactionScope(connectionInfo: "master", isolationLevel: System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(standardCraftCards);

                trans.Complete();
            }

            // Runs after the commit and outside the transaction. For each code, the highest
            // version in this batch stays current and every other version of that code in the
            // database is marked as history. For example, if the batch holds code A versions 1.0
            // and 2.0, every A row except version 2.0 gets IsHistoryVer set to true.
            var allCodes = standardCraftCards.Select(card => card.Code).Distinct().ToList();
            foreach (var code in allCodes)
            {
                var lastVersionCard = standardCraftCards.Where(p => p.Code == code).OrderByDescending(p => p.Version).FirstOrDefault();

                DB.Update<StandardCraftCard>()
                    .Set<bool>(p => p.IsHistoryVer,true)
                    .Where(p=>p.Code==code && p.Version!= lastVersionCard.Version)
                    .Execute();
            }


        }
        /// <summary>
        /// 批量驳回工艺卡
        ///</summary>
        ///<param name="idList">工艺卡Id列表</param>
        public virtual void RejectCraftCards(List<double> idList)
        {
            var standardCraftCards = GetStandardCraftCards(idList);
            var isState = "0";
            // This check passes only when every card is awaiting audit or is an audited
            // current version. Every card in the list is then set to rejected.
            if (standardCraftCards.All(p => p.State == CraftCardState.ToBeAudit || (p.State == CraftCardState.Audited && p.IsHistoryVer == false)))
            {
                isState = "1";
            }
            // Reached when at least one card breaks the rule above. The whole batch is refused and
            // no card is changed.
            if (isState == "0")
            {
                throw new ValidationException("只有状态为【待审核】或者【已审核+不是历史版本】的数据才能驳回".L10N());
            }

            var date = RepositoryFactory.Find<StandardCraftCard>().GetDbTime();
            var identityId = AppRuntime.IdentityId;
            foreach (var standardCraftCard in standardCraftCards)
            {
                // Rejection changes only the state. Audit fields and the history flag keep their
                // values.
                standardCraftCard.State = CraftCardState.Reject;                
            }

            using (var trans = DbAccesserFactory.TransactionScope(connectionInfo: "master", isolationLevel: System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(standardCraftCards);

                trans.Complete();
            }
        }

        /// <summary>
        /// Deleting, updating and saving all happen in one transaction on the "MES" connection, so
        /// a failure partway through commits none of it.
        /// </summary>
        public virtual void Import(EntityList<StandardCraftCard> standardCraftCards)
        {
           
            using (var trans = DbAccesserFactory.TransactionScope(connectionInfo: "MES", isolationLevel: System.Data.IsolationLevel.Unspecified))
            {
                var allCodes = standardCraftCards.Select(card => card.Code).Distinct().ToList();
                foreach (var code in allCodes)
                {
                    // Cards that still wait for submission are removed for every imported code, so
                    // a repeated import replaces pending drafts instead of adding a second copy.
                    DB.Delete<StandardCraftCard>().Where(card => card.Code == code && card.State == CraftCardState.ToBeSumbit).Execute();
                }

                // Codes are handled in chunks of 1000 for the update.
                allCodes.SplitDataExecute(splitCodes =>
                {
                    DB.Update<StandardCraftCard>()
                    .Where(card => splitCodes.Contains(card.Code))
                    .Where(card => card.State == CraftCardState.Audited)
                    .Where(card => card.IsHistoryVer == false)
                    .Set<bool>(p => p.IsHistoryVer, false)
                    .Execute();
                }, 1000);

                // The imported entities are saved in the same transaction after the cleanup.
                RepositoryFactory.Save(standardCraftCards);
                trans.Complete();
            }
        }

        /// <summary>
        /// Returns true only when no card with this code is in a state other than Audited. This
        /// includes a code that has no cards at all, because the count is then zero.
        /// </summary>
        public virtual bool IsSateAllowImport(string code)
        {
            var query = Query<StandardCraftCard>();
            query.Where(p => p.Code == code);
            query.Where(p => p.State != CraftCardState.Audited);
            return query.Count() == 0;
        }

        public virtual EntityList<Item> GetItemDatas(PagingInfo pagingInfo, string keyword)
  {
      // Only items in the Inventory state are offered. When a keyword is given, it must match
      // within the item code or the item name.
      var query = Query<CYVIVO.Items.Item>()
        .Where(p => p.State==ItemState.Inventory);
      if (!keyword.IsNullOrEmpty())
      {
        query.Where(p =>p.Code.Contains("%"+keyword+"%") || p.Name.Contains("%"+keyword+"%"));
      }

      var eagerOption = new EagerLoadOptions();
      eagerOption.LoadWithViewProperty();
      return query.ToList(pagingInfo, eagerOption);
    }
        #endregion
    }
}
