/*
 * Turns chosen supply-demand relations into fixed prior-assignment records, and reads or updates
 * those records through MrpPriorAssignDao. AddPriorsByRelations loads the relations from
 * MrpAssignReportService and builds one MrpPriorAssign per relation with
 * GeneratePriorsAccordingtoRelation. It then saves the new records, marks the relations fixed and
 * deletes the prior ids reported by the DAO, all within one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Core.Common.Service;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Common;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.MrpAssignReports.Services;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Tools;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.MrpPriorAssigns;




namespace CYVIVO.APS.Kitting.MrpPriorAssigns.Services
{
    public class MrpPriorAssignService : DomainService
    {
        protected readonly MrpPriorAssignDao _mrpPriorAssignDao;

        public MrpPriorAssignService(MrpPriorAssignDao mrpPriorAssignDao)
        {
            this._mrpPriorAssignDao = mrpPriorAssignDao;
        }

        /// <summary>
        /// Delegates to the DAO, passing the given codes through unchanged.
        /// </summary>
        public virtual EntityList<MrpPriorAssign> GetPriorsByProdOrders(List<string> productAdviceCodes)
        {
            return this._mrpPriorAssignDao.GetPriorsByProdOrders(productAdviceCodes);
        }

        /// <summary>
        /// 固定对应的供需关系
        /// </summary>
        /// <param name="relationIds"></param>
        public virtual string AddPriorsByRelations(List<double> relationIds)
        {
            var relList = AppRuntime.Service.Resolve<MrpAssignReportService>().GetDemandSupplyRelationsByIds(relationIds);

            EntityList<MrpPriorAssign> priors = new EntityList<MrpPriorAssign>();
            // One id helper is shared across the loop, so every new prior gets its id in memory
            // before the batch save.
            QuickGenerateIdHelper idHelper = new QuickGenerateIdHelper();
            foreach (var rel in relList)
            {
                var prior = GeneratePriorsAccordingtoRelation(rel, idHelper);
                priors.Add(prior);
            }
            // The ids to clear are read before the transaction opens, and therefore before the new
            // priors are saved.
            var toDeletePriorIds = _mrpPriorAssignDao.GetPriorIdsToClear();

            // Saving, fixing and deleting share one transaction; Complete runs only if all three
            // statements succeed, so an exception leaves the scope uncompleted.
            using (SingleTransactionScope catts = DbAccesserFactory.TransactionScope(ApsCommonEntityDataProvider.ConnectionStringName))
            {
                RepositoryFactory.Save(priors);
                DB.Update<MrpSupplyDemandRelation>().Where(p => relationIds.Contains(p.Id)).
                    Set(p => p.Fixed, true).Execute();
                DB.Delete<MrpPriorAssign>().Where(p => toDeletePriorIds.Contains(p.Id)).Execute();
                catts.Complete();
            }


            // The count in the message is relationIds.Count, the number of ids requested.
            return "成功固定{0}笔供需关系！".L10nFormat(relationIds.Count);
        }

        /// <summary>
        /// 根据一条供需关系生成一条优先分配关系的数据
        /// </summary>
        /// <param name="relation"></param>
        /// <returns></returns>
        public virtual MrpPriorAssign GeneratePriorsAccordingtoRelation(MrpSupplyDemandRelation relation, QuickGenerateIdHelper idHelper)
        {
            // The relation must have its demand detail, that detail's demand header and its supply
            // loaded. The header gives the order and plan codes, the detail gives the demand item
            // and extended property, and the supply gives the supply side.
            var dRelation = relation.MrpAssignDemandDetail.MrpAssignDemand;
            var dDetail = relation.MrpAssignDemandDetail;
            var supply = relation.MrpAssignSupply;
            var prior = new MrpPriorAssign();
            prior.RelationId = relation.Id;
            // The id comes from the shared helper rather than from saving, so every prior in a
            // batch has an id before RepositoryFactory.Save runs.
            prior.Id = idHelper.GetNewId<MrpPriorAssign>();
            prior.SaleOrderCode = dRelation.SaleOrderCode;
            prior.ProductOrderCode = dRelation.ProductOrderCode;
            prior.ProcessOrderCode = dRelation.ProcessOrderCode;
            prior.PlanCode = dRelation.PlanCode;
            prior.ItemExtProp = dDetail.ItemExtProp;
            prior.ItemExtPropName = dDetail.ItemExtPropName;
            prior.SupplyOrderCode = supply.SupplyOrderCode;
            prior.SupplyLineNo = supply.SupplyLineNo;
            prior.SupplyItemExtProp = supply.ItemExtProp;
            prior.SupplyItemExtPropName = supply.ItemExtPropName;
            prior.SupplyDate = relation.SupplyDate;
            prior.SupplyQty = relation.SupplyQty; //记录供需关系的指定数量
            prior.DemandQty = relation.DemandQty;
            prior.DemandItemId = dDetail.ItemId;
            prior.SupplyItemId = supply.ItemId;
            prior.DemandSourceType = dRelation.DemandSourceType;
            // Advice supply is recorded as advice; the later advice-to-order conversion updates it.
            prior.SupplySourceType = supply.SupplySourceType;
            prior.WarehouseId = supply.WarehouseId;
            prior.WorkShopId = supply.WorkShopId;
            return prior;
        }

        /// <summary>
        /// 供应为生产建议时，固定之后转为生产订单
        /// </summary>
        /// <param name="adviceCodes">生产建议的编码</param>
        public virtual void UpdateSourceFromAdviceToOrder(List<string> adviceCodes)
        {
            // Delegates to the DAO, which receives the advice codes unchanged.
            this._mrpPriorAssignDao.UpdateSourceFromAdviceToOrder(adviceCodes);
        }

    }
}
