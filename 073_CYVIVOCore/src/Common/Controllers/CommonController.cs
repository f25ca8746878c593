/*
 * Generic entity helpers for controllers: pre-allocating keys, batch inserting and saving,
 * predicate lookups, and generating one number from a named number rule. BatchInsertSave uses the
 * same repository key allocation as GetBatchIdList to give entities without an id a key before the
 * insert. GetSupplierProdData forwards to the receipt module's IAsnService, resolved at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.Core.Common.Controllers
{
    /// <summary>
    /// 通用数据操作：批量取主键、批量插入/保存、按条件取数
    /// </summary>
    public class CommonController : DomainController
    {
        /// <summary>
        /// 为实体类型 T 预先取 count 个新主键（按序列生成，可先赋给新实体再批量插入）
        /// </summary>
        public virtual List<double> GetBatchIdList<T>(int count) where T : Entity
        {
            // Zero or negative counts return an empty list without drawing anything from the key
            // sequence.
            if (count <= 0) return new List<double>();
            return RepositoryFactory.Find<T>().BatchGetDoubleKeyNextId(count).ToList();
        }

        /// <summary>
        /// 批量插入新实体；generateId 为 true 时，先为还没有主键的实体成批取主键；callOnSave 为 false 时不通知批量插入的订阅者
        /// </summary>
        public virtual void BatchInsertSave<T>(IEnumerable<T> entities, bool generateId = false, bool callOnSave = true) where T : Entity
        {
            if (entities == null) return;
            // Null items are dropped and the sequence is materialised once, so later steps do not
            // enumerate the caller's enumerable again.
            var list = entities.Where(e => e != null).ToList();
            if (list.Count == 0) return;
            if (generateId)
            {
                // Only entities still lacking an id get keys, and those that already have one keep
                // it. Example: for five entities, two of them with ids, three keys are fetched and
                // assigned to the other three in list order.
                var noId = list.Where(e => !e.HasId).ToList();
                if (noId.Count > 0)
                {
                    var ids = RepositoryFactory.Find<T>().BatchGetDoubleKeyNextId(noId.Count);
                    for (int i = 0; i < noId.Count; i++) noId[i].SetId(ids[i]);
                }
            }
            RepositoryFactory.BatchInsert(list, callOnSave);
        }

        /// <summary>
        /// 批量保存（新增、修改、删除按各实体的状态处理）
        /// </summary>
        public virtual void BatchSave<T>(IEnumerable<T> entities) where T : Entity
        {
            if (entities == null) return;
            var list = entities.Where(e => e != null).ToList();
            if (list.Count == 0) return;
            // Wrapping the list in an EntityList lets the repository handle each entity according
            // to its own state in a single call.
            RepositoryFactory.BatchSave(new EntityList<T>(list));
        }

        /// <summary>
        /// 按条件取第一条数据，没有时返回 null
        /// </summary>
        public virtual T GetData<T>(Expression<Func<T, bool>> predicate) where T : Entity
        {
            return Query<T>().Where(predicate).FirstOrDefault();
        }

        /// <summary>
        /// 按条件取全部数据
        /// </summary>
        public virtual EntityList<T> GetDatas<T>(Expression<Func<T, bool>> predicate) where T : Entity
        {
            return Query<T>().Where(predicate).ToList();
        }

        /// <summary>
        /// 按编码规则名称为实体类型 T 生成一个单号；规则不存在时报错
        /// </summary>
        /// <param name="ruleName">编码规则名称</param>
        public virtual string GetNo<T>(string ruleName) where T : Entity
        {
            var ruleController = Resolve<NumberRuleController>();
            var rule = ruleController.GetNumberRule(ruleName);
            if (rule == null)
            {
                throw new ValidationException("编码规则[{0}]不存在".L10nFormat(ruleName));
            }
            // Exactly one number is requested; FirstOrDefault gives null if the generator yields
            // none.
            return ruleController.GenerateSegment(rule, 1).FirstOrDefault();
        }

        /// <summary>
        /// 取ASN送货明细行的供应商生产批次数据（由收货模块的 IAsnService 提供）
        /// </summary>
        public virtual CYVIVO.EventMessages.WMS.Data.AsnDeliverySupplierProdModel GetSupplierProdData(string asnNo, string lineNo)
        {
            // The service is resolved from AppRuntime.Service on each call, and asnNo and lineNo
            // are passed through unchanged.
            return AppRuntime.Service.Resolve<CYVIVO.EventMessages.WMS.Receipt.IAsnService>().GetAsnDeliverySupplierProdBatch(asnNo, lineNo);
        }
    }
}
