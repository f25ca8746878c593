/*
 * Reads and saves ASN receipt data for this partial controller: per-user saved query schemes, ASN
 * headers, details, SN records, schedules and delivery details, plus a few narrow updates and a
 * batch inventory-adjust runner. Most list lookups hand their key list to SplitContains. Inside
 * its lambda they build a query filtered with Contains on the keys it receives. SaveEntityQuery
 * resolves the controller from the service container to call GetEntityQueryByName, then creates or
 * updates the scheme as JSON. AdjustAsn calls the IAllocate service once per ASN and collects
 * failures into its result text instead of stopping.
 */
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Rbac.Query;
using CYVIVO.RBAC.Query;
using CYVIVO.EventMessages;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using CYVIVO.Warehouses;
using CYVIVO.Equipments;
using CYVIVO.Resources;
using CYVIVO.WMS.Reports;
using CYVIVO.DataSync;
using CYVIVO.Items;
using CYVIVO.WMS.Shipment;
using CYVIVO.CSM;
using CYVIVO.Instances;
using Microsoft.Extensions.DependencyInjection;
using CYVIVO.Util;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController, IAsnService
    {

        /// <summary>
        /// 根据名称查询用户的查询方案
        /// </summary>
        /// <param name="moduleKey">模块键</param>
        /// <param name="defaultName">查询方案名称</param>
        /// <param name="empId">用户Id</param>
        /// <returns>查询方案</returns>
        public virtual EntityQuery GetEntityQueryByName(string moduleKey, string defaultName, double empId)
        {
            // Matches only schemes that the given user created with share type Self. Returns null
            // when none exists, and FirstOrDefault takes one if several share the name.
            var list =
                Query<EntityQuery>().Where(p => p.Name == defaultName && p.ModuleKey == moduleKey
                && p.ShareType == QueryShareType.Self && p.CreateBy == empId).FirstOrDefault();

            return list;
        }

        public virtual void SaveEntityQuery<T>(T criteria, string moduleKey, string defaultName)
        {
            // The lookup goes through the AsnController instance the container returns rather than
            // this. It keys on AppRuntime.IdentityId, while a new record below is stamped with
            // AppRuntime.Identity.Id.
            var entityQuery = AppRuntime.Service.Resolve<AsnController>().GetEntityQueryByName(moduleKey, defaultName, AppRuntime.IdentityId);

            if (entityQuery == null)
            {
                entityQuery = new EntityQuery();
                entityQuery.Name = defaultName;
                entityQuery.ShareType = QueryShareType.Self;
                entityQuery.ModuleKey = moduleKey;
                entityQuery.CreateBy = AppRuntime.Identity.Id;

                // Criteria are stored as Newtonsoft JSON text, the same serialization the update
                // branch compares against.
                entityQuery.CriteriaString = JsonConvert.SerializeObject(criteria);

                RepositoryFactory.Save(entityQuery);
            }
            else
            {
                string criteriaString = JsonConvert.SerializeObject(criteria);

                // Writes only when the serialized text differs, so saving an unchanged criteria
                // object causes no database write. The comparison is plain string equality of the
                // JSON.
                if (entityQuery.CriteriaString != criteriaString)
                {
                    entityQuery.CriteriaString = criteriaString;
                    RepositoryFactory.Save(entityQuery);
                }
            }
        }

        /// <summary>
        /// 根据ASN单号集合获取ASN集合
        /// </summary>
        /// <param name="noList">单号集合</param>
        /// <returns>ASN集合</returns>
        public virtual EntityList<Asn> GetAsnListByNo(List<string> noList, EagerLoadOptions elo = null)
        {
            // Duplicate numbers are passed on as given here, unlike the SN lookups below, which
            // apply Distinct first.
            return noList.SplitContains(nos =>
            {
                var query = this.Query<Asn>()
                .Where(p => nos.Contains(p.No));

                return query.ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据打印标签Id修改对应打印标签的源数据sourceData
        /// </summary>
        /// <param name="labelIds">打印标签集合</param>
        public virtual void UpdatePackingLabelExSourceData(List<double> labelIds)
        {
            var list = this.Query<PackingLabelEx>()
                .Where(p => labelIds.Contains(p.Id))
                .ToList();
            // Copies DeliveryLineNo into SourceData only where it has content. Labels without it
            // keep their SourceData but are still part of the list saved below.
            list.ForEach(w => {
                if (!w.DeliveryLineNo.IsNullOrEmpty())
                {
                    w.SourceData = w.DeliveryLineNo;
                }
            });
            // Saves the whole loaded list in one call, including labels the loop left unchanged.
            RepositoryFactory.Save(list);
        }

        /// <summary>
        /// 根据SN集合获取Asn接收SN集合
        /// </summary>
        /// <param name="snList">SN集合</param>
        /// <returns>Asn接收SN集合</returns>
        public virtual EntityList<AsnSn> GetAsnSnList(List<string> snList, EagerLoadOptions elo = null)
        {
            // Distinct drops repeated SNs before the list reaches SplitContains, so each SN adds
            // one key to the filter.
            return snList.Distinct().SplitContains(sns =>
            {
                var query = this.Query<AsnSn>()
                .Where(p => sns.Contains(p.SN));

                return query.ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据收货明细主键获取Asn接收SN集合
        /// </summary>
        /// <param name="AsnDetailIds">收货明细主键</param>
        /// <returns>Asn接收SN集合</returns>
        public virtual EntityList<AsnSn> GetAsnSnList(List<double> AsnDetailIds, EagerLoadOptions elo = null)
        {
            // This overload takes numeric keys and matches them against AsnDetailId instead of SN.
            return AsnDetailIds.Distinct().SplitContains(Ids =>
            {
                var query = this.Query<AsnSn>()
                .Where(p => Ids.Contains(p.AsnDetailId));

                return query.ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据ASN单主键获取Asn接收SN集合
        /// </summary>
        /// <param name="AsnIds">ASN单主键</param>
        /// <returns>Asn接收SN集合</returns>
        public virtual EntityList<AsnSn> GetAsnSnByAsnList(List<double> AsnIds, EagerLoadOptions elo = null)
        {
            // Same pattern as the overload above, but matches on the header key AsnId, returning
            // SN rows for every detail of the given ASNs.
            return AsnIds.Distinct().SplitContains(Ids =>
            {
                var query = this.Query<AsnSn>()
                .Where(p => Ids.Contains(p.AsnId));

                return query.ToList(null, elo);
            });
        }

        /// <summary>
        /// 根据ASN明细ID集合查询指定的明细集合
        /// </summary>
        /// <param name="asnDtlIds">ASN明细ID集合</param>
        /// <returns>ASN明细集合</returns>
        public virtual EntityList<AsnDetail> GetAsnDetailList(List<double> asnDtlIds)
        {
            // Takes no eager-load options, so only the plain detail rows are loaded.
            return asnDtlIds.SplitContains(ids =>
            {
                var query = this.Query<AsnDetail>()
                .Where(p => ids.Contains(p.Id));

                return query.ToList();
            });
        }

        /// <summary>
        /// 根据ASN单主键集合查询明细集合
        /// </summary>
        /// <param name="asnIds">ASN单主键集合</param>
        /// <returns>ASN明细集合</returns>
        public virtual EntityList<AsnDetail> GetAsnDetailsByAsnIds(List<double> asnIds, EagerLoadOptions eagerLoadOptions = null)
        {
            return asnIds.SplitContains(ids =>
            {
                var query = this.Query<AsnDetail>()
                .Where(p => ids.Contains(p.AsnId));

                return query.ToList(null, eagerLoadOptions);
            });
        }

        /// <summary>
        /// 获取随货送货单
        /// </summary>
        /// <returns>随货送货单</returns>
        public virtual EntityList<AsnDeliveryDetail> GetAsnDeliveryDetail()
        {
            // Loads every AsnDeliveryDetail row with no filter and with view properties
            // eager-loaded. The result grows with the table.
            var query = this.Query<AsnDeliveryDetail>();
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过Asn编号查询出ASN行规划
        /// </summary>
        /// <param name="asnNos">ASN单号集合</param>
        /// <returns>ASN行规划集合</returns>
        public virtual EntityList<AsnSchedule> GetAsnSchedulesByAsnNo(List<string> asnNos)
        {
            return asnNos.SplitContains(nos =>
            {
                // Filters through the Asn navigation property's No rather than a local key column,
                // so the header number decides the match.
                var query = this.Query<AsnSchedule>()
                 .Where(p => nos.Contains(p.Asn.No));                

                return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// 更新Asn修改日期
        /// </summary>
        /// <param name="asnId">ASN单主键</param>
        public virtual void UpdateAsnUpdateDate(double asnId)
        {
            // Updates the single column directly without loading the entity, using the local clock
            // of the running process.
            DB.Update<Asn>()
                .Set(p => p.UpdateDate, DateTime.Now)
                .Where(p => p.Id == asnId)
                .Execute();
        }

        public virtual string AdjustAsn()
        {
            var successCount = 0;
            var failCount = 0;
            var msg = string.Empty;
            var adjustAsns = GetAdjustAsns();
            // An empty set returns early with a zero-count message instead of the full summary.
            if (adjustAsns.Count <= 0)
                return "执行总记录[0]条";

            foreach (var asn in adjustAsns)
            {
                // Each ASN is adjusted on its own. An exception only raises failCount and appends
                // the ASN number and error text, so later ASNs still run.
                try
                {
                    AppRuntime.Service.Resolve<IAllocate>().AsnCreateFinishInventoryAdjust(asn.Id);
                    successCount++;
                }
                catch (Exception e)
                {
                    failCount++;
                    msg += "ASN[{0}]调整失败:{1}".L10nFormat(asn.No, e.Message.ToString());
                    continue;
                }
            }
            // Example: with 3 ASNs where the second throws, the result reports total 3, success 2,
            // failure 1, followed by that ASN's failure text.
            return "执行总记录[{0}]条，成功[{1}]条，失败[{2}]条。{3}".L10nFormat(adjustAsns.Count, successCount, failCount, msg);
        }

        public virtual EntityList<Asn> GetAsnsById(List<double> asnIds)
        {
            // Throws a ValidationException only when none of the ids match. A partial match
            // returns the ASNs found without error.
            var asns = Query<Asn>()
                .Where(p => asnIds.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            if (asns.Count == 0)
                throw new ValidationException("查找不到任一ASN单据".L10N());
            return asns;
        }

        public virtual EntityList<Asn> GetAsnsByIds(List<double> asnIds, EagerLoadOptions eagerLoadOptions = null)
        {
            // Unlike GetAsnsById, an empty result is returned as is, and the ids are not passed
            // through SplitContains.
            var asns = Query<Asn>()
                .Where(p => asnIds.Contains(p.Id))
                .ToList(null, eagerLoadOptions);
            return asns;
        }

        public virtual Asn GetAsnById(double id, EagerLoadOptions eagerLoadOptions=null)
        {
             // Returns null when no ASN has this id. The eager-load options apply to the single
             // row loaded.
             return Query<Asn>().Where(p => id == p.Id).ToList(null, eagerLoadOptions).FirstOrDefault();
        }

        public virtual void IsSaveOrAudit(string asnNo)
        {
           
            // Check-only method that returns nothing. Completing without an exception means the
            // ASN exists and is in the Save or Audit state.
            var asn = Query<Asn>().Where(p => p.No == asnNo).FirstOrDefault();
            if (asn == null)
                throw new ValidationException("该ASN单不存在!".L10N());
            // Any state other than Save or Audit is rejected, with a message saying labels may not
            // be generated.
            if (asn.AsnState != AsnState.Save && asn.AsnState != AsnState.Audit)
                throw new ValidationException("asn单不是保存或审核状态不允许生成标签！".L10N());
        }
    }
}
