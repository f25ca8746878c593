/*
 * Looks up Asn records through the entity query builder, by id, number, project, warehouse, detail
 * ids, source keys, requirement numbers and work orders, and builds the paged lists for ASN
 * screens and blind collection. Several lookups accept a list and pass it through SplitContains,
 * whose lambda receives the subset of values to filter by and whose entity lists are returned
 * together. GetAsnNo hands number generation to NumberRuleController, using either an explicit
 * rule or the one configured for Asn. The two SQL helpers append raw EXISTS conditions to a
 * caller-owned StringBuilder, correlated to the outer table named by asnTable, and prefix AND only
 * when the builder already holds text.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Resources.Employees;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Configs;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// ASN数据访问
    /// </summary>
    public class AsnDao : BaseDao<Asn>
    {

        #region ASN

        /// <summary>
        /// 按查询条件查询ASN
        /// </summary>
        public virtual EntityList<Asn> GetAsns(AsnCriteria criteria)
        {
            // All filtering is done by AsnController resolved from the service container; this
            // method adds no conditions of its own.
            return AppRuntime.Service.Resolve<AsnController>().GetAsnsByCriteria(criteria);
        }

        /// <summary>
        /// 根据送货单行id查询送货单
        /// </summary>
        public virtual EntityList<Asn> GetAsnListByDetailId(List<double> asnDetailIdList, EagerLoadOptions elo = null)
        {
            // A null or empty list returns an empty EntityList without touching the database.
            if (asnDetailIdList == null || asnDetailIdList.Count == 0) return new EntityList<Asn>();
            // First step loads the detail rows and keeps their distinct AsnId values, so an Asn
            // with several matching details is fetched once; for example details 10 and 11 under
            // AsnId 5 and detail 12 under AsnId 7 give [5, 7].
            var asnIds = asnDetailIdList.SplitContains(ids => Query<AsnDetail>().Where(p => ids.Contains(p.Id)).ToList())
                .Select(p => p.AsnId).Distinct().ToList();
            // Second step loads the headers by those ids, applying the caller's eager-load
            // options.
            return asnIds.SplitContains(ids => Query().Where(p => ids.Contains(p.Id)).ToList(null, elo));
        }

        /// <summary>
        /// 分页查询送货单，关键字匹配送货单号
        /// </summary>
        public virtual EntityList<Asn> GetAsnListData(PagingInfo pagingInfo, string keyword)
        {
            var query = Query();
            // The result of Where is not kept, so the filter relies on Where adding to this same
            // queryer; the keyword is a substring match on the number.
            if (keyword.IsNotEmpty()) query.Where(p => p.No.Contains(keyword));
            // Newest first; with paging this decides which ASNs land on the first page.
            query.OrderByDescending(p => p.CreateDate);
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据Id查询ASN
        /// </summary>
        /// <param name="id"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual Asn GetAsn(double id, EagerLoadOptions elo)
        {
            // Returns null when no Asn has this id.
            return Query().Where(p => p.Id == id).FirstOrDefault(elo);
        }

        /// <summary>
        /// 根据编号查询ASN
        /// </summary>
        /// <param name="no">编号</param>
        /// <param name="elo">EagerLoadOptions</param>
        /// <returns>ASN</returns>
        public virtual Asn GetAsn(string no, EagerLoadOptions elo)
        {
            // Exact match on No, unlike the scan lookups below, which use Contains.
            return Query().Where(p => p.No == no).FirstOrDefault(elo);
        }

        public virtual Asn GetAsnByProject(string projectNo, EagerLoadOptions elo)
        {
            // If several ASNs share the project number, only the first row the query yields is
            // returned.
            return Query().Where(p => p.ProjectNo == projectNo).FirstOrDefault(elo);
        }

        public virtual Asn GetAsnData(double warehouseId, string asnNo, EagerLoadOptions elo)
        {
            Asn asn = new Asn();
            // First attempt: a partial match on the ASN number inside the given warehouse.
            asn = Query().Where(p => p.WarehouseId == warehouseId && p.No.Contains(asnNo)).FirstOrDefault(elo); ;

            if (asn == null)
            {
                // Fallback for a scanned packing label: finds the Asn whose No equals the AsnNo of
                // a PackingLabelEx whose own number contains the scanned text, still limited to
                // the warehouse.
                asn = Query().Join<PackingLabelEx>((x, y) => x.WarehouseId == warehouseId && x.No == y.AsnNo && y.No.Contains(asnNo)).FirstOrDefault();
            }

            // Null when neither the ASN number nor a packing label matched in this warehouse.
            return asn;
        }

        /// <summary>
        /// 根据warehouseId、AsnNo获取相关ASN
        /// </summary>
        public virtual Asn GetWhAsn(double warehouseId, string asnNo, EagerLoadOptions elo)
        {
            Asn asn = new Asn();
            // Unlike GetAsnData, the search is not limited to the warehouse, so an ASN found in
            // another warehouse can be reported instead of returned as null.
            asn = Query().Where(p => p.No.Contains(asnNo)).FirstOrDefault(elo);
            if (asn == null)
            {
                // Same packing-label fallback as GetAsnData, without the warehouse condition.
                asn = Query().Join<PackingLabelEx>((x, y) => x.No == y.AsnNo && y.No.Contains(asnNo)).FirstOrDefault();
            }
            // Null means nothing matched anywhere; a match in a different warehouse raises a
            // ValidationException carrying the scanned number.
            if (asn != null && asn.WarehouseId != warehouseId)
            {
                throw new ValidationException("扫描的ASN单不存在于当前仓库".L10nFormat(asnNo));
            }
            return asn;
        }
        /// <summary>
        /// 根据warehouseId、AsnNo获取项目管理物料申请的退料相关ASN
        /// </summary>
        public virtual Asn GetReturnMaterialAsnData(double warehouseId, string asnNo, EagerLoadOptions elo)
        {
            // Only released ASNs of order type ReturnMaterialASN in this warehouse qualify, with a
            // partial match on the number.
            return Query().Where(p => p.WarehouseId == warehouseId && p.IsRelease && p.No.Contains(asnNo) && p.OrderType == CYVIVO.Core.Enums.OrderType.ReturnMaterialASN).FirstOrDefault(elo);
        }

        /// <summary>
        /// 根据IdList获取ASN循环使用
        /// </summary>
        /// <param name="asnIdList">Id</param>
        /// <param name="elo"></param>
        /// <returns>ASN列表</returns>
        public virtual EntityList<Asn> GetAsnList(List<double> asnIdList, EagerLoadOptions elo = null)
        {
            // The whole id list goes into one Contains condition without SplitContains, and view
            // properties are always loaded.
            EntityList<Asn> asnList = Query().Where(p => asnIdList.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return asnList;
        }

        /// <summary>
        /// 根据No列表获取ASN列表
        /// </summary>
        /// <param name="noList"></param>
        /// <returns></returns>
        public virtual EntityList<Asn> GetAsnDatas(List<string> noList)
        {
            // for big collection
            return noList.SplitContains(nos =>
            {
                // nos is the subset handed in by SplitContains; each subset is an exact match on
                // No with view properties loaded.
                var query = Query().Where(p => nos.Contains(p.No));
                var asnList = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                return asnList;
            });
        }

        /// <summary>
        /// 根据MES需求单号获取ASN列表
        /// </summary>
        /// <param name="reqNoList"></param>
        /// <returns></returns>
        public virtual EntityList<Asn> GetAsnByMesRequireNoList(List<string> reqNoList)
        {
            // Duplicates are removed first so a requirement number is not sent to the query more
            // than once.
            return reqNoList.Distinct().SplitContains(nos =>
            {
                var query = Query().Where(p => nos.Contains(p.RequireNo));
                var asnList = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                return asnList;
            });
        }

        /// <summary>
        /// 获取相同条件下的ASN单集合
        /// </summary>
        /// <param name="poCreateAsnData"></param>
        /// <param name="keyWord"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<Asn> GetSameAsn(CreateAsnViewModel poCreateAsnData, string keyWord = "", PagingInfo pagingInfo = null)
        {
            //根据传入的CreateAsnViewModel查询asn
            IEntityQueryer<Asn> query = Query();
            // Candidates must share warehouse, delivery flag and supplier with the view model,
            // still be in Save state and be of order type PurchaseArrival.
            query.Where(p => p.WarehouseId == poCreateAsnData.WarehouseId)
                    .Where(p => p.IsEnableDelivery == poCreateAsnData.IsEnableDelivery)
                    .Where(p => p.AsnState == AsnState.Save)
                    .Where(p => p.SupplierId == poCreateAsnData.SupplierId)
                    .Where(p => p.OrderType == CYVIVO.Core.Enums.OrderType.PurchaseArrival);
            if (keyWord.IsNotEmpty())
            {
                // The keyword is passed through ConvertKeyword before the substring match on the
                // number.
                keyWord = keyWord.ConvertKeyword();
                query.Where(p => p.No.Contains(keyWord));
            }

            // The two branches are complements: Stuff requires a real shipper code (not "*", empty
            // or null), every other PsType requires "*", empty or null, so each ASN falls into
            // exactly one group.
            if (poCreateAsnData.PsType == PsType.Stuff)
                query.Where(p => p.ShipperCode != "*" && p.ShipperCode != string.Empty && p.ShipperCode != null);
            else
                query.Where(p => p.ShipperCode == "*" || p.ShipperCode == string.Empty || p.ShipperCode == null);

            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Lists blind-collection ASNs in a warehouse that came from APP or MesWay and are not
        /// cancelled; isFromFinish switches the accepted order types.
        /// </summary>
        public virtual EntityList<Asn> GetBlindCollectAsn(double warehouseId, string keyword, string queryDate, CYVIVO.PagingInfo pagInfo, bool isFromFinish = false)
        {
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(BaseAsn.SupplierProperty);
            elo.LoadWithViewProperty();
            IEntityQueryer<Asn> query = Query().Where(p => p.WarehouseId == warehouseId && p.IsBlind && (p.AsnSource == AsnSource.APP || p.AsnSource == AsnSource.MesWay) && p.AsnState != AsnState.Cancel);
            // Finished view: only Buy and InverseBuy order types.
            if (isFromFinish)
                query.Where(p => p.OrderType == OrderType.Buy || p.OrderType == OrderType.InverseBuy);
            else
            {
                // Working view: arrival, work-order inbound and recovered types, excluding ASNs
                // already in Grounding or PartGrounding state.
                query.Where(p => p.OrderType == OrderType.PurchaseArrival || p.OrderType == OrderType.WorkOrderInbound || p.OrderType == OrderType.RecorveredASN);
                query.Where(p => p.AsnState != AsnState.Grounding && p.AsnState != AsnState.PartGrounding);
            }

            if (!keyword.IsNullOrEmpty())
            {
                // The keyword matches the ASN number, the item code of any detail line, or exactly
                // a packing label number with any % removed; the left joins can repeat an ASN once
                // per detail and label row.
                query.LeftJoin<Asn, AsnDetail>((a, d) => a.Id == d.AsnId)
                    .LeftJoin<AsnDetail, Item>((d, i) => d.ItemId == i.Id)
                    .LeftJoin<Asn, PackingLabelEx>((x, y) => y.AsnNo == x.No)
                    .Where<AsnDetail, Item, PackingLabelEx>((a, d, i, p) => a.No.Contains(keyword) || i.Code.Contains(keyword) || p.No == keyword.Replace("%", ""));
            }
            if (!queryDate.IsNullOrEmpty())
            {
                DateTime date;
                // An unparseable date raises a ValidationException instead of being ignored.
                if (!DateTime.TryParse(queryDate, out date))
                    throw new ValidationException("日期格式不正确!".L10N());
                // Keeps deliveries from midnight of the parsed day up to, but not including,
                // midnight of the next; the time part of the input is dropped.
                query.Where(p => p.DeliveryDate >= date.Date && p.DeliveryDate < date.Date.AddDays(1));
            }
            // Always limits results to ASNs created within the last three days, counted back 72
            // hours from the current server time rather than from the start of a day.
            query.Where(P => P.CreateDate >= DateTime.Now.AddDays(-3));
            // Distinct collapses the duplicate rows produced by the keyword joins before paging.
            return query.Distinct().ToList(pagInfo, elo);
        }
       
        /// <summary>
        /// 生成ASN单号
        /// </summary>
        /// <param name="qty"></param>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        public virtual List<string> GetAsnNo(int qty, double? ruleId = null)
        {
            // An explicit rule id takes precedence; qty numbers are generated from that rule.
            if (ruleId != null)
            {
                return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(ruleId.Value, qty).ToList();
            }
            else
            {
                var config = ConfigService.GetConfig<AsnNoConfigValue>(new AsnNoConfig(), typeof(Asn));
                // A missing configuration or rule stops the call with a ValidationException
                // instead of producing numbers.
                if (config == null || config.AsnNoRule == null)
                    throw new ValidationException("未找到Asn单号生成规则,请检查规则配置".L10N());
                return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.AsnNoRuleId.Value, qty).ToList();
            }
        }

        /// <summary>
        /// 根据SourceKeyList获取ASN单集合
        /// </summary>
        /// <param name="SourceKeyList"></param>
        /// <returns></returns>
        public virtual EntityList<Asn> GetAsnDataSourceKeys(List<string> SourceKeyList)
        {
            // nos is the subset from SourceKeyList; an ASN qualifies when any of its detail rows
            // carries one of these source keys.
            return SourceKeyList.SplitContains<Asn, string>(nos =>
            {
                IEntityQueryer<Asn> query = Query();
                query.LeftJoin<Asn, AsnDetail>((a, d) => a.Id == d.AsnId)
                     .Where<AsnDetail>((a, p) => nos.Contains(p.SourceKey));
                var asnList = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                return asnList;
            });
        }

        public virtual EntityList<Asn> GetAsnByWorkIdList(List<double?> WorkIds, CYVIVO.Core.Enums.OrderType orderType, EagerLoadOptions elo = null)
        {
            // Both the work order id and the order type must match; view properties are always
            // loaded.
            EntityList<Asn> asnList = Query().Where(p => WorkIds.Contains(p.WorkOrderId) && p.OrderType == orderType).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return asnList;
        }
        /// <summary>
        /// Appends item-code and item-manager conditions for CustAsn rows to sb, matching through
        /// both CustAsnDetail and CustAsnDeliveryDetail; table and column names come from entity
        /// metadata so the SQL follows the mapping.
        /// </summary>
        private void CreateItemQuerySql(StringBuilder sb, string asnTable, string itemCode, string itemManagerName)
        {
            var itemMeta = RepositoryFactory.Find<Item>().EntityMeta;
            var custAsnDetailMeta = RepositoryFactory.Find<CustAsnDetail>().EntityMeta;
            var custAsnDeliveryDetailMeta = RepositoryFactory.Find<CustAsnDeliveryDetail>().EntityMeta;
            var custAsnMeta = RepositoryFactory.Find<CustAsn>().EntityMeta;
            var employeeMeta = RepositoryFactory.Find<Employee>().EntityMeta;

            // Id column of CustAsn, used as the column on the outer asnTable alias that each
            // subquery correlates to.
            var custAsnIdColumn = custAsnMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            #region custAsnDetail
            var custAsnDetailTable = custAsnDetailMeta.TableMeta.TableName;
            var custAsnDetailAsnIdColumn = custAsnDetailMeta.Property(CustAsnDetail.AsnIdProperty).ColumnMeta.ColumnName;
            var custAsnDetailItemIdColumn = custAsnDetailMeta.Property(BaseAsnDetail.ItemIdProperty).ColumnMeta.ColumnName;
            #endregion

            #region custAsnDeliveryDetail
            var custAsnDeliveryDetailTable = custAsnDeliveryDetailMeta.TableMeta.TableName;
            var custAsnDeliveryDetailAsnIdColumn = custAsnDeliveryDetailMeta.Property(CustAsnDeliveryDetail.AsnIdProperty).ColumnMeta.ColumnName;
            var custAsnDeliveryDetailItemIdColumn = custAsnDeliveryDetailMeta.Property(BaseAsnDeliveryDetail.ItemIdProperty).ColumnMeta.ColumnName;
            #endregion

            #region Item

            var itemTable = itemMeta.TableMeta.TableName;
            var itemIdColumn = itemMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
            var itemCodeColumn = itemMeta.Property(CYVIVO.Core.Items.Item.CodeProperty).ColumnMeta.ColumnName;
            // This phantom-flag column name, read from CustAsnDetail metadata, is also used for
            // the delivery-detail table in the subqueries below.
            var custAsnDetailISPHANTOMColumn = custAsnDetailMeta.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;
            #endregion
            // The code is used as given in LIKE, so wildcards must come from the caller; single
            // quotes are doubled so the value stays inside the SQL literal, for example O'Ring
            // becomes O''Ring.
            if (itemCode.IsNotEmpty())
            {
                // AND is prefixed only when earlier conditions exist, so the first condition never
                // starts with AND.
                if (sb.Length > 0) { sb.Append(" AND "); }
                // The opening bracket here and the closing one after the second EXISTS group the
                // OR, so it combines correctly with the AND conditions around it.
                sb.Append(" (EXISTS (");
                // Matches when a non-phantom detail line (flag '0') of the outer ASN references an
                // item whose code is LIKE the value.
                var sql = string.Format(@"SELECT 1
                              FROM {0} T1
                             INNER JOIN {1} T2
                                ON T1.{2} = T2.{3}
                             WHERE T2.{4} LIKE '{5}'
                               AND {6}.{7} = T1.{8}
                               AND T1.{9} = '0'",
                        custAsnDetailTable, itemTable, custAsnDetailItemIdColumn, itemIdColumn, itemCodeColumn, itemCode.Replace("'", "''"), asnTable, custAsnIdColumn, custAsnDetailAsnIdColumn, custAsnDetailISPHANTOMColumn);
                sb.Append(sql);
                sb.Append(" ) ");
                sb.Append(" OR ");
                sb.Append(" EXISTS (");
                // Same test against delivery-detail lines, so an item that appears only on a
                // delivery line still matches.
                sql = string.Format(@"SELECT 1
                              FROM {0} X1
                             INNER JOIN {1} T2
                                ON X1.{2} = T2.{3}
                             WHERE T2.{4} LIKE '{5}'
                               AND {6}.{7} = X1.{8}
                               AND X1.{9} = '0'",
                        custAsnDeliveryDetailTable, itemTable, custAsnDeliveryDetailItemIdColumn, itemIdColumn, itemCodeColumn, itemCode.Replace("'", "''"), asnTable, custAsnIdColumn, custAsnDeliveryDetailAsnIdColumn, custAsnDetailISPHANTOMColumn);
                sb.Append(sql);
                sb.Append(" )) ");
            }
            // The manager name is wrapped in % on both sides, making it a substring match on the
            // employee name.
            if (itemManagerName.IsNotEmpty())
            {
                var itemManagerIdColumn = itemMeta.Property(Item.ItemManagerIdProperty).ColumnMeta.ColumnName;
                var employeeTable = employeeMeta.TableMeta.TableName;
                var employeeIdColumn = employeeMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
                var employeeNameColumn = employeeMeta.Property(Employee.NameProperty).ColumnMeta.ColumnName;

                if (sb.Length > 0) { sb.Append(" AND "); }
                sb.Append(" (EXISTS (");
                // Detail and delivery-detail paths are joined by UNION inside one EXISTS; each
                // goes line to item to the employee referenced as item manager.
                var sql = string.Format(@"SELECT 1 FROM {0} P1
                             INNER JOIN {1} P2 ON P1.{2} = P2.{3}
                             INNER JOIN {4} P3 ON P3.{5} = P2.{6}
                             WHERE P3.{7} LIKE '{8}' AND {9}.{10} = P1.{11} AND P1.{12} = '0'
                             UNION
                             SELECT 1 FROM {13} P1
                             INNER JOIN {1} P2 ON P1.{14} = P2.{3}
                             INNER JOIN {4} P3 ON P3.{5} = P2.{6}
                             WHERE P3.{7} LIKE '{8}' AND {9}.{10} = P1.{15} AND P1.{12} = '0'",
                        custAsnDetailTable, itemTable, custAsnDetailItemIdColumn, itemIdColumn, employeeTable, employeeIdColumn, itemManagerIdColumn, employeeNameColumn, "%" + itemManagerName.Replace("'", "''") + "%", asnTable, custAsnIdColumn, custAsnDetailAsnIdColumn, custAsnDetailISPHANTOMColumn, custAsnDeliveryDetailTable, custAsnDeliveryDetailItemIdColumn, custAsnDeliveryDetailAsnIdColumn);
                sb.Append(sql);
                sb.Append(" )) ");
            }
        }
        #endregion
        /// <summary>
        /// 根据采购单号过滤查询ASN
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="asnTable"></param>
        /// <param name="orderNo"></param>
        public void CreateOrderNoSql(StringBuilder sb, string asnTable, string orderNo)
        {
            #region 采购单号 
            // Appends a purchase-order-number condition; nothing is appended for a null or empty
            // orderNo.
            if (!string.IsNullOrEmpty(orderNo))
            {
                // Quotes are doubled for the SQL literal; no % is added, so LIKE is exact unless
                // the caller includes wildcards.
                var safeOrderNo = orderNo.Replace("'", "''");
                var asnMeta = RepositoryFactory.Find<Asn>().EntityMeta;
                var asnDetailMeta = RepositoryFactory.Find<AsnDetail>().EntityMeta;
                var asnIdColumn = asnMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;

                #region asnDetailMeta
                var asnDetailTable = asnDetailMeta.TableMeta.TableName;
                var asnDetailAsnIdColumn = asnDetailMeta.Property(AsnDetail.AsnIdProperty).ColumnMeta.ColumnName;
                // As in the item helper, this phantom column is reused for the delivery-detail
                // table.
                var asnDetailISPHANTOMColumn = asnDetailMeta.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;
                var asnDeliveryDetailMeta = RepositoryFactory.Find<AsnDeliveryDetail>().EntityMeta;
                #region  AsnDeliveryDetail
                var asnDeliveryDetailTable = asnDeliveryDetailMeta.TableMeta.TableName;
                var asnDeliveryDetailAsnIdColumn = asnDeliveryDetailMeta.Property(AsnDeliveryDetail.AsnIdProperty).ColumnMeta.ColumnName;

                #endregion

                #endregion

                #region purchaseOrder meta
                var purchaseOrderMeta = RepositoryFactory.Find<PurchaseOrder>().EntityMeta;
                var purchaseOrderDetailMeta = RepositoryFactory.Find<PurchaseOrderDetail>().EntityMeta;
                var purchaseOrderTable = purchaseOrderMeta.TableMeta.TableName;
                var purchaseOrderNoColumn = purchaseOrderMeta.Property(PurchaseOrder.NoProperty).ColumnMeta.ColumnName;
                var purchaseOrderIdColumn = purchaseOrderMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
                var purchaseOrderDetailTable = purchaseOrderDetailMeta.TableMeta.TableName;
                var purchaseOrderDetailIdColumn = purchaseOrderDetailMeta.Property(Entity.IdProperty).ColumnMeta.ColumnName;
                var purchaseOrderDetailPOIdColumn = purchaseOrderDetailMeta.Property(PurchaseOrderDetail.PurchaseOrderIdProperty).ColumnMeta.ColumnName;
                #endregion

                var asnDetailOrderNo = asnDetailMeta.Property(BaseAsnDetail.OrderNoProperty).ColumnMeta.ColumnName;
                var asndetailPurchaseOrderDetailId = asnDetailMeta.Property(BaseAsnDetail.PurchaseOrderDetailIdProperty).ColumnMeta.ColumnName;

                var asnDeliveryDetailOrderNo = asnDeliveryDetailMeta.Property(BaseAsnDeliveryDetail.OrderNoProperty).ColumnMeta.ColumnName;
                var asnDeliveryDetailPurchaseOrderDetailId = asnDeliveryDetailMeta.Property(BaseAsnDeliveryDetail.PurchaseOrderDetailIdProperty).ColumnMeta.ColumnName;

                // AND is prefixed only when sb already holds conditions.
                if (sb.Length > 0) { sb.Append(" AND "); }
                sb.Append(" (EXISTS (");
                // First of four EXISTS tests joined by OR: a non-phantom ASN detail linked through
                // its purchase order detail to a purchase order whose number matches.
                var sql = string.Format(@"SELECT 1
                                      FROM {0} T1
                                     INNER JOIN {1} T2
                                        ON T1.{2} = T2.{3}
                                     INNER JOIN {4} T3
                                        ON T2.{5} = T3.{6}
                                     WHERE T3.{7} LIKE '{8}'
                                       AND {9}.{10} = T1.{11}
                                       AND T1.{12}='0'",
                asnDetailTable, purchaseOrderDetailTable, asndetailPurchaseOrderDetailId, purchaseOrderDetailIdColumn, purchaseOrderTable, purchaseOrderDetailPOIdColumn, purchaseOrderIdColumn, purchaseOrderNoColumn, safeOrderNo, asnTable, asnIdColumn, asnDetailAsnIdColumn, asnDetailISPHANTOMColumn);
                sb.Append(sql);
                sb.Append(" ) OR EXISTS (");
                // Same purchase-order path through delivery-detail lines.
                sql = string.Format(@"SELECT 1
                                      FROM {0} T1
                                     INNER JOIN {1} T2
                                        ON T1.{2} = T2.{3}
                                     INNER JOIN {4} T3
                                        ON T2.{5} = T3.{6}
                                     WHERE T3.{7} LIKE '{8}'
                                       AND {9}.{10} = T1.{11}
                                       AND T1.{12}='0'",
                asnDeliveryDetailTable, purchaseOrderDetailTable, asnDeliveryDetailPurchaseOrderDetailId, purchaseOrderDetailIdColumn, purchaseOrderTable, purchaseOrderDetailPOIdColumn, purchaseOrderIdColumn, purchaseOrderNoColumn, safeOrderNo, asnTable, asnIdColumn, asnDeliveryDetailAsnIdColumn, asnDetailISPHANTOMColumn);
                sb.Append(sql);
                sb.Append(" ) OR EXISTS (");
                // Third path: the order number stored directly on a detail line, for lines without
                // a purchase order detail link.
                sql = string.Format(@"SELECT 1
                                      FROM {0} T1
                                     WHERE {1}.{2} = T1.{3}
                                       AND T1.{4} LIKE '{5}'
                                       AND T1.{6} = '0'",
asnDetailTable, asnTable, asnIdColumn, asnDetailAsnIdColumn, asnDetailOrderNo, safeOrderNo, asnDetailISPHANTOMColumn);
                sb.Append(sql);
                sb.Append(" ) OR EXISTS (");
                // Fourth path: the order number stored directly on a delivery-detail line.
                sql = string.Format(@"SELECT 1
                                      FROM {0} T1
                                     WHERE {1}.{2} = T1.{3}
                                       AND T1.{4} LIKE '{5}'
                                       AND T1.{6} = '0'",
                asnDeliveryDetailTable, asnTable, asnIdColumn, asnDeliveryDetailAsnIdColumn, asnDeliveryDetailOrderNo, safeOrderNo, asnDetailISPHANTOMColumn);
                sb.Append(sql);
                // Closes the last EXISTS and the bracket that groups the four OR branches.
                sb.Append(" )) ");
            }
            #endregion
        }
    }
}
