/*
 * Manages the box records of packing requirement bills. It validates and saves bills, writes box
 * marks, generates box numbers for requirement details that have none, removes all boxes of unused
 * bills, and reads the mark print template and ranges of boxes. Generating boxes sets each
 * processed detail's IsCreateBox flag and the bill's IsCreate and PackingState. Dropping clears
 * those flags, returns the bill to Audit and deletes its boxes, so the two operations act as a
 * pair. Multi-step writes run inside a "WMS" transaction scope that is completed only after all of
 * its steps have run.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Configs;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.WMS.Shipment.PackingRequireBills.Configs;
using CYVIVO.Inventory;
using CYVIVO.Packages;
using CYVIVO.ShipPlan;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// <para>标题：PackingRequireBillController</para>
    /// <para>概要：装箱需求单</para>
    /// </summary>
    public partial class PackingRequireBillController : DomainController
    {
        /// <summary>
        /// <para>标题：保存装箱需求单</para>
        /// </summary>
        public virtual void SavePackingRequireBillList(EntityList<PackingRequireBill> list) 
        {
            // The list returned by GetAllBillInfo replaces the argument, so every check and the
            // final save work on that returned list.
            list = GetAllBillInfo(list);
            // 有空客户/箱规格/箱数
            if (list.Any(p => p.Customer == null || (p.Weight == 0 || p.Weight == null)
            || (p.BubbleWeight == 0 || p.BubbleWeight == null) || (p.PackingNum == 0 || p.PackingNum == null)))
            {
                // Rejects the whole batch if any bill lacks a customer or has a null or zero total
                // weight, bubble weight or box count; nothing is saved.
                throw new ValidationException("发货装箱清单中客户、总泡重、总重量、总箱数信息不完整，请先补录！".L10N());
            }
            List<PackingRequireDetail> detailList = list.SelectMany(p => p.DetailList).ToList();
            // 有空开始/结束
            if (detailList.Any(p => p.StartAt == 0 || p.EndAt == 0))
            {
                // A zero start or end counts as missing, so box indices begin at 1; these bounds
                // later drive box creation in PackingRequireBillCreateBarcode.
                throw new ValidationException("发货装箱清单中存在开始/结束为空的需求明细，请先补录！".L10N());
            }

            //有空物料清单
            List<PackingRequireDetail> emptyItemList = detailList.Where(p => p.DetailList.Count <= 0).ToList();
            // Details without items are grouped by bill id, so each bill yields one message line
            // listing all its offending box definitions, e.g. definitions A and B of one bill give
            // one line ending in "A,B".
            Dictionary<double, List<PackingRequireDetail>> billDic = emptyItemList.GroupBy(p => p.PackingRequireBillId)
                                        .ToDictionary(p => p.Key, s => s.ToList());

            // Messages for all bills are collected before throwing, so every problem is reported
            // at once instead of only the first.
            var msg = string.Empty;
            foreach (var item in billDic)
            {
                msg += "装箱需求单[{0}]箱定义[{1}]的物料清单不能为空！\r\n".L10nFormat(item.Value.First().PackingRequireBill.No, string.Join(",", item.Value.Select(p => p.BoxDefinition).ToList()));
            }
            if (msg.IsNotEmpty())
            {
                throw new ValidationException(msg);
            }

            using( SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", isolationLevel: System.Data.IsolationLevel.Unspecified))
            {
                // Reached only after all three checks pass.
                RepositoryFactory.Save(list);
                scope.Complete();
            }
        }


        /// <summary>
        /// <para>标题：生成箱编号</para>
        /// </summary>
        public virtual void PackingRequireBillCreateMark(List<double> ids)
        {
            // Box details are loaded together with the bills so the loop below can set their marks
            // without further queries.
            var list = Query<PackingRequireBill>()
                .Where(p => ids.Contains(p.Id))
                .ToList(eagerLoadOptions: new EagerLoadOptions()
                .LoadWith(PackingRequireBill.BoxDetailListProperty));
            var boxDetailList = new EntityList<PackingRequireBoxDetail>();
            foreach (var item in list)
            {
                foreach (var dtl in item.BoxDetailList)
                {
                    // The mark is the box position over the bill's total box count, e.g. BoxIndex
                    // 3 on a bill with PackingNum 10 gives "3/10"; a null PackingNum leaves the
                    // right side empty.
                    dtl.MarkNo = dtl.BoxIndex.ToString() + "/" + item.PackingNum.ToString();
                    boxDetailList.Add(dtl);
                }
            }
            // Only the box details are saved; the bills themselves are not changed.
            RepositoryFactory.Save(boxDetailList);
        }

        /// <summary>
        /// <para>标题：生成箱码</para>
        /// <para>功能：</para>
        /// <para>   检查装箱需求单号中还有没有未生成的箱码的需求明细</para>
        /// <para>      有：继续生成箱码</para>
        /// <para>      无：，返回 -> 该需求单已经生成箱码</para>
        /// </summary>
        public virtual void PackingRequireBillCreateBarcode(List<double> ids)
        {
            // Both the requirement details and the existing boxes are needed: details drive
            // creation, existing boxes decide the new bill state.
            var list = Query<PackingRequireBill>()
                .Where(p => ids.Contains(p.Id))
                .ToList(eagerLoadOptions: new EagerLoadOptions()
                    .LoadWith(PackingRequireBill.DetailListProperty)
                    .LoadWith(PackingRequireBill.BoxDetailListProperty));
            var packingRequireDetails = new EntityList<PackingRequireDetail>();
            var boxDetailList = new EntityList<PackingRequireBoxDetail>();

            // 获取多少个箱码需要生成
            int boxCount = list.SelectMany(p => p.DetailList)
                .Where(p => p.IsCreateBox == false)
                .Sum(p => p.BoxQty);
            // Details already flagged IsCreateBox are skipped, so running again after a full
            // generation throws here instead of creating duplicate boxes.
            if (boxCount <= 0)
            {
                throw new ValidationException("装箱单需求明细已全部生成箱码，无需再生成!".L10N());
            }

            // One number is drawn per box. boxNoIndex walks this list across all bills and details
            // in order, so its length must cover every StartAt..EndAt range looped below; each
            // detail's BoxQty should equal EndAt − StartAt + 1.
            var noList = GetPackingRequireBoxDetailNos(boxCount);

            //计数器
            int boxNoIndex = 0;
            // 批量获取箱码需求明细的物料清单的电池数量
            IEnumerable<double> dtlIDs = list.SelectMany(t => t.DetailList).Select(t => t.Id).Distinct();
            // Items of all selected details are fetched up front, so the battery total per box is
            // computed in memory rather than by one query per box.
            EntityList<RequireDetailItem> requireDetailItems = dtlIDs.SplitContains(temp =>Query<RequireDetailItem>()
                    .Where(t => temp.Contains(t.PackingRequireDetailId))
                    .Select(t => new { Packing_Require_Detail_Id = t.PackingRequireDetailId, Battery_Qty = t.BatteryQty }).ToList());

            foreach (var item in list)
            {
                //先排序再进行生成箱码操作
                List<PackingRequireDetail> newDetailList = item.DetailList.Where(p => p.IsCreateBox == false)
                    .OrderBy(p => p.StartAt).ToList();

                foreach (var dtl in newDetailList)
                {
                    // Inclusive range: StartAt 4 and EndAt 6 create boxes with BoxIndex 4, 5 and 6
                    // and consume three numbers.
                    for (int i = dtl.StartAt; i <= dtl.EndAt; i++)
                    {
                        // Every box of one detail gets the same BatteryQty, the sum over that
                        // detail's items, and starts NotUsed with no prints.
                        PackingRequireBoxDetail packingRequireBoxDetail = new PackingRequireBoxDetail
                        {
                            BoxIndex = i,
                            No = noList[boxNoIndex],
                            CartonPackSpecificationId = dtl.CartonPackSpecificationId,
                            BoxState = BoxState.NotUsed,
                            PrintCount = 0,
                            PackingRequireBillId = item.Id,
                            PackingRequireDetailId = dtl.Id,
                            BatteryQty = requireDetailItems.Where(x => x.PackingRequireDetailId == dtl.Id).Sum(x => x.BatteryQty),
                        };
                        boxDetailList.Add(packingRequireBoxDetail);
                        boxNoIndex++;
                    }
                    // 处理完后更新装箱需求明细的箱码状态
                    dtl.IsCreateBox = true;
                }
                // Only the details processed here are collected, so their new IsCreateBox flag is
                // saved with the boxes.
                packingRequireDetails.AddRange(newDetailList);

                //更新装箱需求单的状态
                if(item.BoxDetailList.Any(p=>p.BoxState!= BoxState.NotUsed))
                {
                    // Only boxes loaded with the bill are checked here; boxes just built live in
                    // boxDetailList. A bill with an earlier box already in use becomes Binding,
                    // otherwise Generate.
                    item.PackingState = PackingState.Binding;
                }
                else
                {
                    item.PackingState = PackingState.Generate;
                }
                item.IsCreate = true;
            }

            // Bills, details and new boxes are saved in one scope so their flags, states and boxes
            // are written together.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", isolationLevel: System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(list);
                RepositoryFactory.Save(packingRequireDetails);
                RepositoryFactory.Save(boxDetailList);
                scope.Complete();
            }
        }


        /// <summary>
        /// <para>标题：解绑箱码，删除所有箱码及其信息</para>
        /// </summary>
        public virtual void PackingRequireBillDropBarcode(List<double> ids)
        {
            var list = Query<PackingRequireBill>()
                .Where(p => ids.Contains(p.Id))
               .ToList(eagerLoadOptions: new EagerLoadOptions()
                    .LoadWith(PackingRequireBill.BoxDetailListProperty));
            //未使用以外的装箱需求单，不能直接删除箱码
            foreach (var item in list)
            {
                // A single box that is no longer NotUsed blocks dropping for the whole request,
                // before anything is changed.
                if (item.BoxDetailList.Any(p => p.BoxState != BoxState.NotUsed))
                {
                    throw new ValidationException(string.Format("需求单[{0}]存在不是未使用的箱码，不可以删除".L10N(), item.No));
                }
                //状态是创建也不可以删除
                if (item.PackingState == PackingState.Create)
                {
                    // A bill still in the Create state is rejected as well.
                    throw new ValidationException(string.Format("需求单[{0}]状态是创建，不可以删除".L10N(), item.No ));
                }
            }

            // The updates and the delete act directly in the database on the ids passed in, not on
            // the loaded entities.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", isolationLevel: System.Data.IsolationLevel.Unspecified))
            {
                //更新装箱需求单的状态
                DB.Update<PackingRequireBill>()
                    .Set(p => p.PackingState, PackingState.Audit)
                    .Set(p=>p.IsCreate,false)
                    .Where(p => ids.Contains(p.Id)).Execute();

                // 更新装箱需求明细的箱码状态
                DB.Update<PackingRequireDetail>()
                    .Set(p => p.IsCreateBox, false)
                    .Where(p => ids.Contains(p.PackingRequireBillId)).Execute();

                //删除箱码信息
                DB.Delete<PackingRequireBoxDetail>()
                    .Where(p=>ids.Contains(p.PackingRequireBillId)).Execute();

                scope.Complete();
            }
        }

        /// <summary>
        /// <para>标题：获取装箱需求单的箱编号明细的打印模板</para>
        /// </summary>
        public virtual PrintTemplate GetPackingRequireBoxMarkTemplate()
        {

            var config = ConfigService.GetConfig<PackingRequireBoxMarkConfigValue>(new PackingRequireBoxMarkConfig(), typeof(PackingRequireBill));
            // A missing config or a config without a template is reported as a configuration error
            // rather than returning null.
            if (config == null || config.Template == null)
            {
                throw new ValidationException("未找到箱码明细打印模板,请检查规则配置".L10N());
            }
            return config.Template;
        }

        /// <summary>
        /// <para>标题：获取箱码明细</para>
        /// </summary>
        public virtual EntityList<PackingRequireBoxDetail> GetPackingRequireBoxDetails(List<double> billIds, decimal startBoxNumber, decimal endBoxNumber, EagerLoadOptions elo = null)
        {
            // The inclusive BoxIndex range applies to every bill; e.g. 1 to 5 returns boxes 1
            // through 5 of each requested bill.
            var query = Query<PackingRequireBoxDetail>().Where(p => p.BoxIndex >= startBoxNumber && p.BoxIndex <= endBoxNumber);
            if (elo != null)
            {
                query.EagerLoad(elo);
            }
            // The bill filter is added per group of ids, and the results of all groups are
            // combined into the returned list.
            return billIds.SplitContains(x=>query.Where(p=>x.Contains(p.PackingRequireBillId)).ToList()); 
        }
    }
}
