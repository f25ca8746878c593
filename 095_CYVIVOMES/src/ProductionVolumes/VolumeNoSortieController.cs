/*
 * Answers read-only queries about volume number segments (VolumeNoSortie), the production volumes
 * they belong to, and those volumes' work order details and schedules, building every query
 * through Query<T>() from the DomainController base. A typical path starts from a production note
 * id, resolves its ProductNoteVolume links to production volume ids, and then loads or filters the
 * VolumeNoSortie rows of those volumes. Some methods chain to each other:
 * GetLawnWorkOrderViewModels calls GetProductionWorkOrderDtl, which calls GetSchedulingByWoNo once
 * per detail row. GetGrassVolumeType instead derives a grass volume type from the MRP controller
 * of sale order lines and rejects ambiguous or unknown input with ValidationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.CSM.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.ProductionNotes.ProductNoteVolumns;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.ProductionVolumes.Enums;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Items;
using CYVIVO.SO.SaleOrders;
using CYVIVO.Items.Items.Enums;

namespace CYVIVO.MES.ProductionVolumes
{
    /// <summary>
    /// 卷段号 控制器
    /// </summary>
    public  class VolumeNoSortieController : DomainController
    {
        /// <summary>
        /// 获取卷段号对象
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<VolumeNoSortieViewModel> GetVolumeNoSortieList(VolumeNoSortieViewModelCriteria criteria)
        {
            // The result is a list of freshly built view models, not the loaded entities. It stays
            // empty when the note has no linked volumes.
            EntityList<VolumeNoSortieViewModel> entityList = new EntityList<VolumeNoSortieViewModel>();
            // ProductNoteVolume is the link between a production note and its production volumes.
            // ProductionVolumeId is nullable, so the id list can contain nulls.
            var productNotes =Query<ProductNoteVolume>().Where(n => n.ProdNoteId == criteria.ProductionNoteId).ToList();
            IList<double?>productionIds= productNotes.Select(p => p.ProductionVolumeId).ToList();
            //多productionIds 分批循环
            var entities = productionIds.SplitContains<VolumeNoSortie, double?>(splitIds =>
            {
                // The lambda builds the query for one batch of volume ids, matching
                // VolumeNoSortie.VolumeId against that batch.
                IEntityQueryer<VolumeNoSortie> Querie = Query<VolumeNoSortie>().Where(m => splitIds.Contains(m.VolumeId));
                // The segment filter is added only when a segment number is given. A null or empty
                // value keeps every segment of the batch.
                if (!criteria.VolumeNoSeg.IsNullOrEmpty())
                    Querie.Where(p => p.VolumeNoSeg == criteria.VolumeNoSeg);
                // Each batch is ordered by VolumeNoSeg and then by No before it is returned.
                return Querie.OrderBy(p=>p.VolumeNoSeg).OrderBy(p=>p.No).ToList(null, new EagerLoadOptions());
            });
            foreach (var entity in entities)
            {
                VolumeNoSortieViewModel Models = new VolumeNoSortieViewModel();
                // Id carries the entity id as a string, while VolumeNoSortieId keeps the numeric
                // id.
                Models.Id = entity.Id.ToString();
                Models.VolumeNoSortieId = entity.Id;
                Models.No = entity.No;
                Models.VolumeNoSeg = entity.VolumeNoSeg;
                entityList.Add(Models);
            }
            return entityList;
        }
        /// <summary>
        /// 获取产品卷
        /// </summary>
        /// <param name="productionVolumeId"></param>
        /// <returns></returns>
        public virtual ProductionVolume GetProductionVolume(double productionVolumeId)
        {
            // View properties are eager-loaded. FirstOrDefault yields null when no volume has this
            // id.
            var productionVolume = Query<ProductionVolume>().Where(p => p.Id == productionVolumeId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return productionVolume;
        }
        /// <summary>
        /// 获取产品型号字符串
        /// </summary>
        /// <param name="productionVolumeId"></param>
        /// <returns></returns>
        public virtual string GetProductTypeJoinStr(double productionVolumeId)
        {
            // Stays empty when the volume has no work order details or none of the linked products
            // has a product type.
            string productTypeStr = "";
            var ProductionWorkOrderDtlList = Query<ProductionWorkOrderDtl>().Where(n => n.ProductionVolumeId == productionVolumeId).ToList();
            if (ProductionWorkOrderDtlList.Count > 0)
            {
                // Resolves volume → work order details → work orders → products → product types.
                // Distinct at each step means a type shared by several work orders appears once.
                // For example, types "A", "B", "A" give "A,B".
                List<double> workOrderIdList = ProductionWorkOrderDtlList.Select(p => p.WorkOrderId).Distinct().ToList();
                var workOrderList = Query<WorkOrder>().Where(p => workOrderIdList.Contains(p.Id)).ToList();
                List<double> productIdList = workOrderList.Select(p => p.ProductId).Distinct().ToList();
                var itemList = Query<Item>().Where(p => productIdList.Contains(p.Id)).ToList();
                // Products with a null or empty ProductType are skipped, so they add no empty
                // entries to the joined string.
                IList<string> ItemStrList = itemList.Where(p => !p.ProductType.IsNullOrEmpty()).Select(p => p.ProductType).Distinct().ToList();
                if (ItemStrList.Count > 0)
                {
                   productTypeStr =  String.Join(",", ItemStrList);
                }
            }
            return productTypeStr;
        }
        /// <summary>
        ///  根据生产通知单字符串 卷号字符串 获取产品卷
        /// </summary>
        /// <param name="productNoteNo"></param>
        /// <param name="volumeNo"></param>
        /// <returns></returns>
        public virtual ProductionVolume GetProductVolume(string productNoteNo, string volumeNo)
        {
            IEntityQueryer<VolumeNoSortie> entitys = Query<VolumeNoSortie>();
            // Matches exactly on the note number and the segment number. The method returns the
            // Volume navigation of the first match, or null when nothing matches.
            entitys.Where(p => p.ProductionNote.No == productNoteNo && p.No == volumeNo);
            var entity = entitys.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return entity == null ? null : entity.Volume;
        }

        /// <summary>
        /// 获取查询模型对象
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<VolumeNoSortie> GetList(VolumeNoSortieCriteria criteria)
        {
            // Each criterion is added only when it is set. Text criteria match as substrings
            // through Contains, while the id and enum criteria must be equal.
            IEntityQueryer<VolumeNoSortie> entitys = Query<VolumeNoSortie>();

            if (criteria.ProductionNoteId.HasValue)
                entitys.Where(p => p.ProductionNoteId == criteria.ProductionNoteId);

            if (criteria.ProductionNoteNo.IsNotEmpty())
                entitys.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));

            if (criteria.VolumeNoSeg.IsNotEmpty())
                entitys.Where(p => p.VolumeNoSeg.Contains(criteria.VolumeNoSeg));

            if (criteria.No.IsNotEmpty())
                entitys.Where(p => p.No.Contains(criteria.No));

            if (criteria.GrassVolumeType.HasValue)
                entitys.Where(p => p.GrassVolumeType == criteria.GrassVolumeType);

            if (criteria.VolumeType.HasValue)
                entitys.Where(p => p.VolumeType == criteria.VolumeType);

            if (criteria.IsMerge.HasValue)
            {
                // IsMerge false keeps only rows with merge type No. IsMerge true keeps rows with
                // merge type Merge or Self.
                List<CYVIVO.MES.ProductionVolumes.Enums.VolumeSortieMergeType> mergeTypes =
                     criteria.IsMerge == false
                         ? new List<Enums.VolumeSortieMergeType> {Enums.VolumeSortieMergeType.No}
                         : new List<Enums.VolumeSortieMergeType> {Enums.VolumeSortieMergeType.Merge, Enums.VolumeSortieMergeType.Self};
                entitys.Where(p => mergeTypes.Contains(p.MergeType));
            }

            if (criteria.MergeTypes.IsNotEmpty())
            {
                // MergeTypes is a comma-separated list of integer enum values; for example, "1,2"
                // becomes two VolumeSortieMergeType values. A non-numeric or empty entry, as in
                // "1,", makes Convert.ToInt32 throw FormatException. When IsMerge is also set, a
                // row must pass both merge filters.
                List<Enums.VolumeSortieMergeType> mergeTypes =
                criteria.MergeTypes.Split(',').Select(p => (Enums.VolumeSortieMergeType) Convert.ToInt32(p)).ToList();
                entitys.Where(p => mergeTypes.Contains(p.MergeType));
            }
            // Paging comes from the criteria, and view properties are eager-loaded.
            return entitys.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据生产通知单ID和生产条码获取查询对应的生产通知单节点产品卷对象
        /// </summary>
        /// <param name="noteId">生产通知单id</param>
        /// <param name="noSortie">生产条码</param>
        /// <returns>生产通知单-卷 实体</returns>
        public virtual VolumeNoSortie GetByNo(double noteId,string noSortie)
        {
            // Returns null when the note does not exist. When the note has a SourceId, the segment
            // is looked up under that source note instead of the given one.
            var productNote = Query<ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault();
            if (productNote == null)
                return null;
            if (productNote.SourceId.HasValue)
                noteId = productNote.SourceId.Value;
            return Query<VolumeNoSortie>().Where(p=>p.ProductionNoteId==noteId && p.No== noSortie).FirstOrDefault();
        }

        /// <summary>
        /// 根据生产通知单ID和生产条码获取查询对应的生产通知单节点产品卷对象
        /// </summary>
        /// <param name="noteId">生产通知单id</param>
        /// <param name="noSortie">生产条码</param>
        /// <returns>生产通知单-卷 实体</returns>
        public virtual ProductNoteVolume GetProductionVolume(double noteId, string noSortie)
        {
            // Splits the code into a prefix and a number. The prefix is the first run of
            // non-digits and the number is the first run of digits. For example, "AB012" gives
            // prefix "AB" and start box 12, and "12AB" gives the same pair.
            string prefix = null; //卷头、卷号段——线圈前缀符
            // This initial value is always replaced before the query runs, because every path that
            // leaves it unset returns null first.
            decimal startBoxNum = -1000000;
            var pattern = @"[^0-9]+";
            var match = Regex.Match(noSortie, pattern);
            if (match.Success)
            {
                prefix = match.Value;
            }
            else
            {
                // A code made only of digits has no prefix, so no volume can match.
                return null;
            }

            pattern = @"\d+";
            match = Regex.Match(noSortie, pattern);
            if (match.Success)
            {
                startBoxNum = Convert.ToDecimal(match.Value);
            }
            else
            {
                // A code made only of non-digits has no number, so no volume can match.
                return null;
            }

            // Finds this note's ProductNoteVolume whose ProductionVolume has both the parsed
            // prefix and the parsed start box number. It yields null when there is no such link.
            var ProductNoteVolume = Query<ProductNoteVolume>()
                .Join<ProductionVolume>((x, y) => x.ProductionVolumeId == y.Id && y.Prefix == prefix &&
                                                  y.StartBoxNum == startBoxNum && x.ProdNoteId == noteId)
                .FirstOrDefault();
            return ProductNoteVolume;
        }

        /// <summary>
        /// 根据生产通知单节点的产品卷Id集合获取查询对应的生产通知单节点产品卷集合
        /// </summary>
        /// <param name="prodVolumeIds"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionVolume> GetProductionVolumes(List<double> prodVolumeIds)
        {
            // The id list is queried in batches, and each batch loads its volumes with view
            // properties.
            return prodVolumeIds.SplitContains(splitIds =>
            {
                var noteVolumeList = Query<ProductionVolume>().Where(p => splitIds.Contains(p.Id))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                return noteVolumeList;
            });
        }

        /// <summary>
        /// 根据生产通知单节点的产品卷Id获取查询对应的生产通知单节点产品卷集合
        /// </summary>
        /// <param name="prodVolumeId">生产单节点卷Id</param>
        /// <returns>生产通知单节点卷集合</returns>
        public virtual EntityList<ProductionVolume> GetSameOldVolumeProductionVolumes(double prodVolumeId)
        {
            // Self-join on OldVolumeId. It returns every volume that shares the old volume id of
            // the volume with the given id, and that volume itself is included.
            var noteVolumeList = Query<ProductionVolume>().As("m")
                .LeftJoin<ProductionVolume>("o", (m, o) => m.OldVolumeId == o.OldVolumeId)
                .Where((m, o) => o.Id == prodVolumeId).ToList();
            return noteVolumeList;
        }

        /// <summary>
        /// 生成合同行草卷类型
        /// </summary>
        /// <returns></returns>
        public virtual GrassVolumeType? GetGrassVolumeType(string no, string lineNo)
        {
            GrassVolumeType? grassVolumeType = null;
            
            // lineNo can hold several sale order line numbers separated by '/', so "10/20" yields
            // ["10", "20"].
            string[] lines = lineNo.Split('/');

            // Reads the MRP controller of the item on each matching line of the sale order whose
            // Code equals no.
            IList<string> mrps = Query<SaleOrderDetail>().Where(p => p.SaleOrder.Code == no && lines.Contains(p.LineNo)).Select(p => p.Item.MrpPerson).ToList<string>(null);
            if (!mrps.Any())
                throw new ValidationException("销售订单行号{0}不存在，请确认输入是否错误".L10nFormat(lineNo));

            // All matched lines must share one MRP controller. For example, two lines whose items
            // have different controllers raise the "not unique" validation error.
            mrps = mrps.Distinct().ToList();
            if (mrps.Count != 1)
                throw new ValidationException("合同行号{0}对应MRP控制者不唯一，请确认".L10nFormat(lineNo));

            string mrp = mrps.FirstOrDefault();
            // Each of the four listed controller codes maps to one GrassVolumeType. Any other code
            // throws, so a null return is never reached.
            if (mrp == "A01")
                grassVolumeType = GrassVolumeType.Express;
            else if (mrp == "A02")
                grassVolumeType = GrassVolumeType.Durable;
            else if (mrp == "A07")
                grassVolumeType = GrassVolumeType.Standard;
            else if (mrp == "A08")
                grassVolumeType = GrassVolumeType.QuikePrototype;
            else
                throw new ValidationException("合同号【{0}】+ 合同行号【{1}】，查询出来的【MRP控制者】，无法判断【卷号段】的【草卷类型】".L10nFormat(no, lineNo));
            
            return grassVolumeType;
        }

        /// <summary>
        /// 获取产品卷工单从表
        /// </summary>
        /// <param name="productionVolumeId"></param>
        /// <returns></returns>
        public virtual EntityList<ProductionWorkOrderDtl> GetProductionWorkOrderDtl(PagingInfo pagingInfo, double ProductionVolumeId)
        {
            // Loads the detail rows of one production volume, with WorkOrder and view properties
            // eager-loaded, using the caller's paging.
            var query = Query<ProductionWorkOrderDtl>().Where(p=>p.ProductionVolumeId == ProductionVolumeId);
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(ProductionWorkOrderDtl.WorkOrderProperty);
            eagerLoad.LoadWithViewProperty();
            var list = query.ToList(pagingInfo, eagerLoad);
            foreach(var item in list)
            {
                // 增加 生产排程业务单 减少关联条码
                var woNo = item.WorkOrderNo;
                // Runs one scheduling query per detail row. Rows without a matching schedule keep
                // their own plan dates, overproduction number and sort index.
                var scheduling = GetSchedulingByWoNo(woNo);
                if (scheduling != null)
                {
                    item.StartPlanDate = scheduling.StartPlanDate;
                    item.EndPlanDate = scheduling.EndPlanDate;
                    item.OverProductionNo = scheduling.OverProductionNo;
                    item.SortIndex = scheduling.SortIndex;
                }
            }
            return list;
        }

        /// <summary>
        /// 获取产品卷工单从表2
        /// </summary>
        /// <param name="productionVolumeId"></param>
        /// <returns></returns>
        public virtual EntityList<LawnWorkOrderViewModel> GetLawnWorkOrderViewModels(PagingInfo pagingInfo, double ProductionVolumeId)
        {
            EntityList<LawnWorkOrderViewModel> entities = new EntityList<LawnWorkOrderViewModel>();
            // The parameter is matched against ProductNoteVolume.Id, and the detail rows are then
            // read through that link's ProductionVolumeId. A null ProductionVolumeId becomes 0.
            var productNoteVolumn = Query<ProductNoteVolume>().Where(p => p.Id == ProductionVolumeId).FirstOrDefault();
            if (productNoteVolumn != null)
            {
                // 增加 生产排程业务单 减少关联条码
                var productionWorkOrderDtls = GetProductionWorkOrderDtl(null, productNoteVolumn.ProductionVolumeId.GetValueOrDefault());
                foreach (var productionWorkOrderDtl in productionWorkOrderDtls)
                {
                    LawnWorkOrderViewModel lawnWorkOrderViewModel = new LawnWorkOrderViewModel();
                    // The view model's ProductionVolumeId receives the id passed in, which is the
                    // ProductNoteVolume id.
                    lawnWorkOrderViewModel.ProductionVolumeId = ProductionVolumeId;

                    lawnWorkOrderViewModel.Width = productionWorkOrderDtl.Width;
                    lawnWorkOrderViewModel.IsTail = productionWorkOrderDtl.IsTail;
                    lawnWorkOrderViewModel.WorkOrderId = productionWorkOrderDtl.WorkOrderId;
                    lawnWorkOrderViewModel.WorkOrderNo = productionWorkOrderDtl.WorkOrderNo;
                    // Null-conditional access leaves text and spec fields null when the work order
                    // or product is missing. OrderArea, PlanQty and AssignedArea fall back to 0 in
                    // that case. OrderArea and PlanQty both come from WorkOrder.PlanQty.
                    lawnWorkOrderViewModel.ProductCode = productionWorkOrderDtl.WorkOrder?.Product?.Code;
                    lawnWorkOrderViewModel.ProductName = productionWorkOrderDtl.WorkOrder?.Product?.Name;
                    lawnWorkOrderViewModel.Color = productionWorkOrderDtl.WorkOrder?.Product?.Color;
                    lawnWorkOrderViewModel.OrderArea = productionWorkOrderDtl.WorkOrder?.PlanQty ?? 0;
                    lawnWorkOrderViewModel.LawnModel = productionWorkOrderDtl.WorkOrder?.Product?.SpecificationModel;
                    lawnWorkOrderViewModel.ProductType = productionWorkOrderDtl.WorkOrder?.Product?.ProductType;
                    lawnWorkOrderViewModel.AssignedArea = productionWorkOrderDtl.WorkOrder?.AssignedArea ?? 0;
                    lawnWorkOrderViewModel.SaleOrderLineNo = productionWorkOrderDtl.WorkOrder?.SaleOrderLineNo;
                    lawnWorkOrderViewModel.WalkNeedle = productionWorkOrderDtl.WorkOrder?.Product?.WalkNeedle;
                    lawnWorkOrderViewModel.Curvature = productionWorkOrderDtl.WorkOrder?.Product?.Curvature;
                    lawnWorkOrderViewModel.Gauge = productionWorkOrderDtl.WorkOrder?.Product?.Gauge;
                    lawnWorkOrderViewModel.StitchRate = productionWorkOrderDtl.WorkOrder?.Product?.StitchRate;
                    lawnWorkOrderViewModel.BaseCloth = productionWorkOrderDtl.WorkOrder?.Product?.BaseCloth;
                    lawnWorkOrderViewModel.PlanQty = productionWorkOrderDtl.WorkOrder?.PlanQty ?? 0;
                    lawnWorkOrderViewModel.TheoryYarnCost = productionWorkOrderDtl.WorkOrder?.TheoryYarnCost;
                    lawnWorkOrderViewModel.TheoryYarnCostDetail = productionWorkOrderDtl.WorkOrder?.TheoryYarnCostDetail;
                    lawnWorkOrderViewModel.TheoryGlueCost = productionWorkOrderDtl.WorkOrder?.TheoryGlueCost;
                    lawnWorkOrderViewModel.SilkName = productionWorkOrderDtl.WorkOrder?.SilkName;

                    // These schedule fields were already overlaid by GetProductionWorkOrderDtl
                    // when a schedule exists.
                    lawnWorkOrderViewModel.StartPlanDate = productionWorkOrderDtl.StartPlanDate;
                    lawnWorkOrderViewModel.EndPlanDate = productionWorkOrderDtl.EndPlanDate;
                    lawnWorkOrderViewModel.OverProductionNo = productionWorkOrderDtl.OverProductionNo;
                    lawnWorkOrderViewModel.SortIndex = productionWorkOrderDtl.SortIndex;
                    entities.Add(lawnWorkOrderViewModel);
                }
            }
            return entities;
        }

        /// <summary>
        /// 查询最接近状态的 生产排程业务单
        /// </summary>
        /// <param name="woNo"></param>
        /// <returns></returns>
        public virtual Scheduling GetSchedulingByWoNo(string woNo)
        {
            // Only schedules in the DepositPaid bill state are considered. The first match is
            // returned, or null when there is none.
            return Query<Scheduling>().Where(p => p.OrderNo == woNo && p.BillState == BillState.DepositPaid).FirstOrDefault();
        }

        /// <summary>
        /// 获取卷条码集合(队列在用)
        /// </summary>
        /// <param name="productNoteVolume">生产通知单节点产品卷</param>
        /// <param name="processNameEnum">工序</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="orderInfos">排序字段</param>        
        /// <param name="currMachineId">结果的机器ID</param>
        /// <param name="Nos">卷得号数</param>
        /// <returns></returns>
        public virtual EntityList<VolumeNoSortie> GetVolumeNoSorties(ProductNoteVolume productNoteVolume, ProcessNameEnum processNameEnum,
            PagingInfo pagingInfo, List<OrderInfo> orderInfos, double? currMachineId = null, string Nos = "")
        {
            // Requires ProductionVolumeId to be set, because .Value throws when it is null.
            double productionVolumeId = productNoteVolume.ProductionVolumeId.Value;

            // A machine filter applies only when currMachineId is given and the process is
            // BackGlue or Tufting. For any other process, rows from every machine are returned.
            var entitys = Query<VolumeNoSortie>()
                .Where(p => p.VolumeId == productionVolumeId)
                .WhereIf(currMachineId.HasValue && processNameEnum == ProcessNameEnum.BackGlue, p => p.BackGlueMachineId == currMachineId)
                .WhereIf(currMachineId.HasValue && processNameEnum == ProcessNameEnum.Tufting, p => p.TuftingMachineId == currMachineId);
            // An empty Nos means no number filter. Otherwise Nos is either a text fragment or a
            // numeric range "from-to" that is combined with the volume's prefix.
            if (Nos != "")
            {
                var prefix = productNoteVolume.Prefix; //卷头（卷号前缀）
                var VolumeNoSortie = prefix + Nos;
                List<string> rangeNos = null;
                //判断——的格式是否正确
                if (Nos.IndexOf('-') > 0)
                {
                    var arr_Nos = Nos.Split('-');
                    var _From = arr_Nos[0].ToString();
                    var _To = arr_Nos[1].ToString();
                    bool isNos_From, isNos_To;
                    isNos_From = int.TryParse(_From, out var from);
                    isNos_To = int.TryParse(_To, out var to);
                    // Both ends must parse as integers; otherwise rangeNos stays null and prefix +
                    // Nos is used as a substring filter. For example, with prefix "R", "3-5" gives
                    // R3, R4, R5, and "5-3" gives no codes at all.
                    if (isNos_From && isNos_To)
                    {
                        VolumeNoSortie = "";
                        rangeNos = new List<string>();
                        for (int i = Convert.ToInt32(_From); i <= Convert.ToInt32(_To); i++)
                        {
                            VolumeNoSortie = VolumeNoSortie + prefix + Convert.ToString(i) + ",";
                            rangeNos.Add(prefix + Convert.ToString(i));
                        }
                    }

                }
                // A range matches No exactly against each code in it, and an empty range matches
                // nothing. Otherwise prefix + Nos is applied as a Contains filter on No.
                if (rangeNos != null)
                {
                    if (rangeNos.Count == 0)
                        return new EntityList<VolumeNoSortie>();
                    entitys.Where(p => rangeNos.Contains(p.No));
                }
                else
                    entitys.Where(p => p.No.Contains(VolumeNoSortie));
            }
            // Ordering follows the caller's orderInfos before paging and eager loading are
            // applied.
            var voluemeNoSortieList = entitys.OrderBy(orderInfos)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            // Copies the note's process id and state, the note volume state, the machine id and
            // the process into the DontMap fields of every returned row.
            voluemeNoSortieList.ForEach(data =>
            {
                data.ProcessIdDontMap = productNoteVolume?.ProdNote.ProcessId;
                data.ProdNoteStateDontMap = productNoteVolume?.ProdNote.State;
                data.ProdNoteVolumeStateDontMap = productNoteVolume?.State;
                data.CurrMachineIdDontMap = currMachineId;
                data.PrimaryNameDontMap = processNameEnum;
            });
            return voluemeNoSortieList;
        }
        /// <summary>
        /// 根据合同号和批次号查询卷
        /// </summary>
        /// <param name="productNoteNo"></param>
        /// <param name="volumeNoSortie"></param>
        /// <returns></returns>
        public virtual VolumeNoSortie GetVolumeNoSortie(string productNoteNo, string volumeNoSortie)
        {

            // Matches exactly on the note number and the segment number. It returns the segment
            // row itself without eager loading, or null when nothing matches.
            IEntityQueryer<VolumeNoSortie> entitys = Query<VolumeNoSortie>();
            entitys.Where(p => p.ProductionNote.No == productNoteNo && p.No == volumeNoSortie);
            var entity = entitys.FirstOrDefault();

            return entity;
        }
    }
}
