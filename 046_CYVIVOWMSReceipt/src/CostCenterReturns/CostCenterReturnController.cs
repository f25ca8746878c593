/*
 * Creates new cost-center return headers numbered by configured number rules, builds the query for
 * the return list from a criteria object, and supplies default lookups for detail rows. The two
 * creation methods read different config types: GetNewCostCenterReturn uses NoConfig with its
 * BacodeRule, while AddCostCenterReturn uses CostCenterReturnNoConfig with a number rule and a
 * transaction. In both, a missing setting raises ValidationException before any number is
 * generated.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.WMS.Receipt.CostCenterReturns;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.CostCenterApplys.Enums;
using CYVIVO.Items;
using CYVIVO.Inventory.Transactions;
using System.Linq.Expressions;
using CYVIVO.Packages.Packages;
using CYVIVO.Packages;
using CYVIVO.Warehouses;
using CYVIVO.WMS.CostCenterApplys;
using CYVIVO.Inventory;
using CYVIVO.Common;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.WMS.Receipt.CostCenterReturns.Enums;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS.Shipment;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Receipt.CostCenterReturns.Configs;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.WMS.Receipt.CostCenterReturns
{
    public class CostCenterReturnController:DomainController
    {
        /// <summary>
        /// 主任务
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual CostCenterReturn GetNewCostCenterReturn()
        {
            // The entity is built in memory and is not saved here; the caller persists it.
            var entity = new CostCenterReturn();
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(CostCenterReturn));
            // Either a missing config or a config without BacodeRule stops creation here, so
            // GenerateSegment is only reached with a rule id.
            if(config == null || config.BacodeRule == null) throw new ValidationException("未找到停线管理编码生成规则,请检查规则配置".L10N());

            // One number is requested from the rule, and the first is taken; FirstOrDefault leaves
            // No null if the segment comes back empty.
            entity.No = this.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, 1).FirstOrDefault();

            // A new header starts as a return order in the first order state.
            entity.OrderType = CostCenterOrderType.ReturnOrder;
            entity.OrderState = CostCenterOrderState.Status1;

            return entity;
        }

        /// <summary>
        /// 查询主任务
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<CostCenterReturn> GetCostCenterReturn(CostCenterReturnCriteria criteria)
        {
            var queryer = Query<CostCenterReturn>();
            //ASN单号
            if (!criteria.AsnNo.IsNullOrEmpty())
            {
            }
            //相关单号
            if (!criteria.CorrelationNo.IsNullOrEmpty())
            {
            }
            //来源单号
            if (!criteria.SourceNo.IsNullOrEmpty())
            {
            }
            //成本中心
            if (criteria.CostCenterId.HasValue)
            {
                // The cost-center filter lives on the detail rows, so the header is joined to
                // CostCenterReturnDtl on CostCenterReturnId and matched through any detail
                // carrying that cost center.
                queryer.Join<CostCenterReturnDtl>((a, b) => a.Id == b.CostCenterReturnId).Where<CostCenterReturnDtl>((a, b) => b.CostCenterId == criteria.CostCenterId);
            }
            //备货进度
            if (criteria.StockPresentType.HasValue)
            {
            }
            //物料
            if (criteria.ItemId.HasValue)
            {
                // The item filter also goes through the details with its own Join call, so setting
                // both CostCenterId and ItemId issues two joins on the same detail table.
                queryer.Join<CostCenterReturnDtl>((a, b) => a.Id == b.CostCenterReturnId).Where<CostCenterReturnDtl>((a, b) => b.ItemId == criteria.ItemId);

            }
            //收货仓库
            if (criteria.ReceivingWarehouseId.HasValue)
            {
                // The receiving warehouse is a header column and needs no join.
                queryer.Where(m => m.ReceivingWarehouseId == criteria.ReceivingWarehouseId);

            }
            //Asn状态
            if (criteria.AsnState.HasValue)
            {
            }
            //物料批次
            if (!criteria.ItemLot.IsNullOrEmpty())
            {
            }
            //创建人
            if (criteria.EmployeeId.HasValue)
            {
                // The "creator" criterion is an employee id compared directly with the header's
                // CreateBy.
                queryer.Where(m => m.CreateBy == criteria.EmployeeId);

            }
            //创建日期
            if (criteria.CreateDate.BeginValue.HasValue) queryer.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            // Both date bounds are inclusive and independent, so setting only BeginValue or only
            // EndValue gives an open-ended range.
            if (criteria.CreateDate.EndValue.HasValue) queryer.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            return new EntityList<CostCenterReturn>();

        }

        /// <summary>
        /// 点击新增
        /// </summary>
        /// <returns></returns>
        public virtual CostCenterReturn AddCostCenterReturn()
        {
            CostCenterReturn entity = new CostCenterReturn();
            // Configuration is checked in order: the config object, then NumberRuleId, then
            // TransactionId; the first missing one throws, and GenerateSegment is only called
            // after all three pass.
            var noconfig = CYVIVO.Common.Configs.ConfigService.GetConfig<CostCenterReturnNoConfigValue>(new CostCenterReturnNoConfig(), typeof(CostCenterReturn));
            if (noconfig == null)
            {
                throw new ValidationException("未配置成本中心退料配置项,请配置".L10N());
            }
            string autocode = "";
            if (noconfig.NumberRuleId == null)
            {
                throw new ValidationException("未配置成品中心退料单号生成配置项，请配置".L10N()); ;
            }
            if (noconfig.TransactionId == null)
            {
                throw new ValidationException("未配置成品中心退料单据小类配置项，请配置".L10N()); ;
            }

            // Like GetNewCostCenterReturn, one number is generated and the first is used; an empty
            // result leaves No null.
            autocode = this.Resolve<NumberRuleController>().GenerateSegment(noconfig.NumberRule.Id, 1).FirstOrDefault();
            entity.No = autocode;
            //领料单状态
            entity.OrderState = CostCenterOrderState.Status1;
            // The transaction entity is loaded by the configured id and attached to the new
            // header.
            entity.Transaction = RF.GetById<Transaction>(noconfig.TransactionId);
            double? invOrgId = this.Query<EnterpriseLevel>().Where(m => m.InvOrgId == AppRuntime.InvOrg && m.Type == EnterpriseType.InnerOc).FirstOrDefault()?.Id;

            return entity;
        }

        // <summary>
        // 成本中心退料明细
        // </summary>
        // <param name="Id"></param>
        // <returns></returns>
        public virtual CostCenterReturnDtl GetDataByItemIdChange(double Id)
        {
            // Builds an unsaved detail row for a newly chosen item; Id is the item id and is used
            // only for the property-value lookup.
            CostCenterReturnDtl costCenterReturnDtl = new CostCenterReturnDtl();
            // Takes the first ItemPropertyValue for the item, or null when the item has none.
            costCenterReturnDtl.ItemPropertyValue = this.Query<ItemPropertyValue>().Where(m => m.ItemId == Id).FirstOrDefault();
            // This lookup does not use Id, so it yields the same first master packing unit that
            // GetPackingUnit returns, or null if none is flagged.
            costCenterReturnDtl.PackingUnit = this.Query<PackingUnit>().Where(m => m.IsMasterUnit == true).FirstOrDefault();
            return costCenterReturnDtl;
        }
        /// <summary>
        /// 单位变更
        /// </summary>
        /// <returns></returns>
        public virtual PackingUnit GetPackingUnit()
        {
            // Returns the first packing unit flagged IsMasterUnit, or null when no unit carries
            // the flag.
            var result = this.Query<PackingUnit>().Where(m => m.IsMasterUnit == true).FirstOrDefault();
            return result;
        }

    }
}
