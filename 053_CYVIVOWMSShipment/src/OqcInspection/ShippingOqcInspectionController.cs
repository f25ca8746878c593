/*
 * Creates, lists and audits outbound (OQC) inspection records that are tied to shipping order
 * details. Each inspection number comes from a number rule configured for the
 * ShippingOqcInspection type. CreateShippingOqcInspection saves one record in Report state per
 * detail and then passes the new records to AutoSentOqcDataToQms. AuditShippingOqcInspection
 * checks a batch, marks it Audited and copies each result onto its shipping order detail, all
 * inside one WMS transaction. OobAuditShippingOqcInspection first applies results from external
 * QMS data and then runs that audit with isFromQms set, which allows records already sent to QMS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.WMS.Inspections;

namespace CYVIVO.WMS.Shipment.OqcInspection
{
    public class ShippingOqcInspectionController : DomainController, IShippingOqc
    {
        /// <summary>
        /// Asks for a batch of one number and returns it, or null if the generator yields nothing.
        /// </summary>
        public virtual string GetShippingOqcInspectionNo()
        {
            return GetShippingOqcInspectionNos(1).FirstOrDefault();
        }

        /// <summary>
        /// 获取出库检验单号
        /// </summary>
        public virtual List<string> GetShippingOqcInspectionNos(int qty)
        {
            // The number config is looked up by the ShippingOqcInspection type. A missing config
            // or a missing BacodeRule stops the call with a ValidationException before any number
            // is generated.
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(ShippingOqcInspection));

            if (config == null || config.BacodeRule == null) throw new ValidationException("未找到OQC检验单号生成规则,请检查规则配置".L10N());

            // Draws qty consecutive numbers from the configured rule in a single request, so
            // callers can assign them by index.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, qty).ToList();
        }

        #region 出库待检单

        /// <summary>
        /// 通过出库待检检索指定记录
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">关键字检索</param>
        /// <param name="inspectDate">检验日期</param>
        /// <param name="pageNumber">页码</param>
        /// <param name="pageSize">页容</param>
        public virtual EntityList<ShippingOqcInspection> GetShippingOqcInspectionDatas(double warehouseId, string keyword, string inspectDate, int pageNumber, int pageSize)
        {
            // The inner join keeps only inspections whose shipping order ships from warehouseId.
            // The left joins keep rows that have no supplier, customer, enterprise or item. The
            // final filter leaves reported inspections whose IsToQms is false or null.
            var query = Query<ShippingOqcInspection>()
                .Join<ShippingOrder>(((d, s) => d.ShippingOrderId == s.Id && s.ShippingWareHouseId == warehouseId))
                .LeftJoin<ShippingOrder, Supplier>((s, t) => s.SupplierId == t.Id)
                .LeftJoin<ShippingOrder, Customer>((s, c) => s.CustomerId == c.Id)
                .LeftJoin<ShippingOrder, Enterprise>((s, e) => s.EnterpriseId == e.Id)
                .LeftJoin<Item>((d, i) => d.ItemId == i.Id)
                .Where(d => d.QuaInspectionState == QuaInspectionState.Report && (d.IsToQms == false || d.IsToQms == null));

            if (!string.IsNullOrEmpty(keyword))
            {
                // The lambda parameters follow the join order: b is the shipping order, c the
                // supplier, f the customer, h the enterprise and i the item. A row matches when
                // the keyword is a substring of the order number or of any of these codes or
                // names.
                query.Where<ShippingOrder, Supplier, Customer, Enterprise, Item>((a, b, c, f, h, i) => b.No.Contains(keyword) ||
              (c.Code.Contains(keyword) || c.Name.Contains(keyword)) ||
              (f.Code.Contains(keyword) || f.Name.Contains(keyword)) ||
              (h.Code.Contains(keyword) || h.Name.Contains(keyword)) ||
              (i.Code.Contains(keyword) || i.Name.Contains(keyword)));
            }

            if (!string.IsNullOrEmpty(inspectDate))
            {
                // A non-empty date that fails to parse is rejected instead of being ignored.
                if (!DateTime.TryParse(inspectDate, out DateTime date)) throw new ValidationException("日期格式不正确!".L10N());

                // The time of day is dropped, and the range runs from midnight of the parsed day
                // (inclusive) to the next midnight (exclusive), so an input with a time such as
                // 14:00 still covers the whole day.
                query.Where(p => p.InspectDateTime >= date.Date && p.InspectDateTime < date.Date.AddDays(1));
            }

            var paging = new PagingInfo { PageNumber = pageNumber, PageSize = pageSize };

            // Distinct removes any repeat rows the joins may produce. Results are sorted newest
            // inspection first and then cut to the requested page, with view properties
            // eager-loaded.
            return query.Distinct().OrderByDescending(p => p.InspectDateTime).ToList(paging, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据出库待检单Id集获取待检单集
        /// </summary>
        public virtual EntityList<ShippingOqcInspection> GetShippingOqcInspections(List<double> oqcIds)
        {
            // Each id list passed to the lambda becomes a Contains filter on Id, and view
            // properties are eager-loaded with the results.
            return oqcIds.SplitContains(ids =>
                Query<ShippingOqcInspection>()
                .Where(p => ids.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty())
            );
        }

        /// <summary>
        /// 审核出库检验单
        /// </summary>
        public virtual void AuditShippingOqcInspection(EntityList<ShippingOqcInspection> oqcInspections, bool isFromQms = false)
        {
            // The inspection updates and the detail updates share one WMS transaction, so a
            // failure in either step leaves neither saved.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // All checks run before any change, and a single bad record rejects the whole
                // batch.
                if (oqcInspections.Any(p => !p.InspectionResult.HasValue)) throw new ValidationException("单据未录入检验结果".L10N());
                if (oqcInspections.Any(p => p.QuaInspectionState != QuaInspectionState.Report)) throw new ValidationException("存在不是已报检的单据".L10N());
                // Records already sent to QMS can be audited only through the QMS path, where
                // isFromQms is true.
                if (!isFromQms && oqcInspections.Any(p => p.IsToQms.GetValueOrDefault())) throw new ValidationException("存在已传QMS的单据".L10N());

                // One timestamp is used for every inspection's audit date and every detail's
                // inspection time.
                var dt = DateTime.Now;

                oqcInspections.ForEach(q =>
                {
                    q.QuaInspectionState = QuaInspectionState.Audited;
                    q.AuditDate = dt;
                    q.AuditById = AppRuntime.IdentityId;
                });
                RepositoryFactory.Save(oqcInspections);

                var ShippingOrderDetailIds = oqcInspections.Select(p => p.ShippingOrderDetailId).Distinct().ToList();

                var shippingOrderDetails = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(ShippingOrderDetailIds);

                shippingOrderDetails.ForEach(p =>
                {
                    // If several inspections share a detail, the first one in the batch supplies
                    // that detail's result.
                    var oqcInspection = oqcInspections.FirstOrDefault(q => q.ShippingOrderDetailId == p.Id);

                    p.InspectionResult = oqcInspection.InspectionResult;
                    p.QuaInspectDateTime = dt;
                    p.QuaInspectionerId = AppRuntime.IdentityId;
                    p.QuaInspectionState = QuaInspectionState.Audited;
                });
                RepositoryFactory.Save(shippingOrderDetails);

                // Commits only after both saves succeed.
                scope.Complete();
            }
        }
        /// <summary>
        /// 创建出库检验单
        /// </summary>
        public virtual void CreateShippingOqcInspection(List<ShippingOrderDetail> shippingOrderDetails)
        {
            var newOqcInspections = new EntityList<ShippingOqcInspection>();

            // Requests one number per detail up front. Detail i then takes number i, so the list
            // must hold at least Count entries.
            var ShippingOqcInspectionNos = GetShippingOqcInspectionNos(shippingOrderDetails.Count);

            for (int i = 0; i < shippingOrderDetails.Count; i++)
            {
                var newOqcInspection = new ShippingOqcInspection();
                newOqcInspection.No = ShippingOqcInspectionNos[i];
                newOqcInspection.ShippingOrderId = shippingOrderDetails[i].ShippingOrderId;
                newOqcInspection.ShippingOrderDetailId = shippingOrderDetails[i].Id;
                newOqcInspection.ItemId = shippingOrderDetails[i].ItemId;
                newOqcInspection.QuaInspectionState = QuaInspectionState.Report;
                newOqcInspection.InspecterId = AppRuntime.IdentityId;
                newOqcInspection.InspectDateTime = DateTime.Now;
                // The quantity to inspect is the detail's picked quantity.
                newOqcInspection.InspectionQty = shippingOrderDetails[i].PickingQty;
                newOqcInspections.Add(newOqcInspection);
            }
            // The records are saved before the QMS handoff, so they are stored in Report state
            // whatever that step does.
            RepositoryFactory.Save(newOqcInspections);

            AutoSentOqcDataToQms(newOqcInspections);
        }

        /// <summary>
        /// 自动上传qms数据
        /// </summary>
        /// <param name="oqcInspections">出库报检单</param>
        public virtual void AutoSentOqcDataToQms(EntityList<ShippingOqcInspection> oqcInspections)
        {

        }

        /// <summary>
        /// QMS接口调用，审核检验单
        /// </summary>
        public virtual void OobAuditShippingOqcInspection(List<OobAuditOqcData> datas)
        {
            // With no data there is nothing to audit, so the method returns without querying.
            if (datas.Count == 0) return;

            var ids = datas.Select(p => p.ShippingOqcInspectionId).Distinct().ToList();

            var oqcInspections = GetShippingOqcInspections(ids);

            oqcInspections.ForEach(p =>
            {
                // If the data holds several entries for one inspection, the first entry's result
                // is used.
                var data = datas.FirstOrDefault(q => q.ShippingOqcInspectionId == p.Id);

                // The incoming numeric result is cast directly to the InspectionResult enum.
                p.InspectionResult = (InspectionResult)data.InspectionResult;
            });

            // isFromQms is true here, so records already marked as sent to QMS pass the audit
            // checks.
            AuditShippingOqcInspection(oqcInspections, true);
        }
        #endregion
    }
}
