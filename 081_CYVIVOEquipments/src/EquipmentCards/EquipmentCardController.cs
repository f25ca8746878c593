/*
 * A domain controller for equipment cards with two operations. CriteriaEquipNumberRule builds an
 * EquipNumberRule query from optional filters, then orders, pages and eager-loads the results.
 * AuditEquipCardInner gathers the cards to audit from the caller's list and the database, then
 * either resets them to 待审核 or approves them. On approval it copies card fields onto accounts
 * found or created by Code, then saves the cards, the accounts and one EquipAccountResume per
 * approved card, in that order, because the history rows need the account ids.
 */
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Equipments.EquipmentCards
{
    /// <summary>
    /// 设备卡片（编码规则）的服务
    /// </summary>
    public class EquipmentCardController : DomainController
    {
        /// <summary>
        /// 按查询条件取设备编码规则
        /// </summary>
        public virtual EntityList<EquipNumberRule> CriteriaEquipNumberRule(EquipNumberRuleCriteria criteria)
        {
            // Each filter is applied only when it is set, so an empty criteria object returns
            // every rule, ordered and paged.
            var query = Query<EquipNumberRule>();
            if (!string.IsNullOrEmpty(criteria.EquipType))
                query.Where(p => p.EquipType.TypeCode.Contains(criteria.EquipType) || p.EquipType.TypeName.Contains(criteria.EquipType));
            if (!string.IsNullOrEmpty(criteria.TypeCategory))
                query.Where(p => p.TypeCategory == criteria.TypeCategory);
            // Both date bounds are inclusive and independent. A begin value alone gives a range
            // that is open at the end.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            // Applies the caller's ordering and paging, and loads view properties eagerly so the
            // listed rules carry their joined values.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 审核设备卡片（不开事务，由调用方的事务包住）。
        /// 通过：卡片标记审核通过，按编码新建或更新设备台账（卡片的属性、状态写入台账），并写一条台账履历（备注为 remark）；
        /// 不通过：卡片回到待审核。cards 为调用方手中已保存的卡片，其中没有的 id 从数据库读取。
        /// </summary>
        public virtual void AuditEquipCardInner(List<double> cardIds, ApprovalResult result, string remark, EntityList<EquipmentCard> cards)
        {
            // A null or empty id list does nothing, not even a save.
            if (cardIds == null || cardIds.Count == 0) return;
            var list = new EntityList<EquipmentCard>();
            // Cards the caller passes in are used as given instead of being re-read. Only those
            // whose ids are in cardIds are taken.
            if (cards != null) list.AddRange(cards.Where(p => cardIds.Contains(p.Id)));
            // Ids not covered by the given cards are read from the database. For example, cardIds
            // 1,2,2,3 with card 2 passed in loads 1 and 3. An id with no row yields no card.
            var loadIds = cardIds.Except(list.Select(p => p.Id)).Distinct().ToList();
            if (loadIds.Count > 0)
                list.AddRange(loadIds.SplitContains<EquipmentCard, double>(ids => Query<EquipmentCard>().Where(p => ids.Contains(p.Id)).ToList()));

            // Any result other than 审核通过 takes this branch, which only resets the status and saves
            // the cards, leaving accounts untouched.
            if (result != ApprovalResult.审核通过)
            {
                foreach (var card in list) card.ApprovalStatus = ApprovalStatus.待审核;
                RepositoryFactory.Save(list);
                return;
            }

            var codes = list.Select(p => p.Code).Distinct().ToList();
            // Fetches the existing accounts for all distinct card codes up front, so the loop
            // matches them in memory.
            var accounts = codes.SplitContains<EquipAccount, string>(c => Query<EquipAccount>().Where(p => c.Contains(p.Code)).ToList());
            var audited = new List<Tuple<EquipmentCard, EquipAccount>>();
            foreach (var card in list)
            {
                card.ApprovalStatus = ApprovalStatus.审核通过;
                // The lookup also sees accounts added earlier in this loop, so cards that share a
                // new code update one account, not two.
                var account = accounts.FirstOrDefault(p => p.Code == card.Code);
                if (account == null)
                {
                    account = new EquipAccount { Code = card.Code };
                    accounts.Add(account);
                }
                account.Name = card.Name;
                account.Alias = card.Alias;
                account.EquipModelId = card.EquipModelId;
                account.FactoryId = card.FactoryId;
                account.ManageDepartmentId = card.ManagementId;
                account.UseDepartmentId = card.UseDepartmentId;
                account.UserId = card.UserId;
                account.WorkShopId = card.WorkShopId;
                account.ResourceId = card.ResourceId;
                account.SupplierId = card.SupplierId;
                account.MoldSupplierId = card.MoldSupplierId;
                account.UseLevel = card.UseLevel;
                account.State = card.AccountState;
                account.UseState = card.AccountUseState;
                account.Proprietorship = card.Proprietorship;
                account.OriginalSerialNumber = card.OriginalSerialNumber;
                account.PurchaseUnit = card.PurchaseUnit;
                account.Manufacturer = card.Manufacturer;
                account.UsefulLife = card.UsefulLife?.ToString();
                account.InstallationLocation = card.InstallationLocation;
                account.WarrantyPeriod = card.WarrantyPeriod;
                account.Remark = card.Remark;
                account.MoldCavity = card.MoldCavity;
                account.ProductMoldingCycle = card.ProductMoldingCycle;
                account.ProductWeight = card.ProductWeight;
                account.WaterGap = card.WaterGap;
                account.RdprojectTeam = card.RdprojectTeam;
                audited.Add(Tuple.Create(card, account));
            }
            RepositoryFactory.Save(list);
            RepositoryFactory.Save(accounts);

            // 台账保存后才有 id，再写履历
            var resumes = new EntityList<EquipAccountResume>();
            foreach (var pair in audited)
            {
                // State is read from the account after the copy above, so it equals the card's
                // AccountState.
                resumes.Add(new EquipAccountResume
                {
                    EquipAccountId = pair.Item2.Id,
                    No = pair.Item1.OaBillNo.IsNullOrEmpty() ? pair.Item1.Code : pair.Item1.OaBillNo,
                    ResumeType = ResumeType.CardAudit,
                    State = pair.Item2.State,
                    Remark = remark,
                });
            }
            RepositoryFactory.Save(resumes);
        }
    }
}
