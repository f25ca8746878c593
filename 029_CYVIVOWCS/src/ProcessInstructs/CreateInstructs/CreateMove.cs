/*
 * Builds the inbound instruct for a pallet's move tasks. Tasks are filtered to Move tasks that are
 * released, in process, or assigned to the current user. CreateMoveInWHInstruct then loads the
 * pallet's on-hand stock and has ProcessCommonController validate it against the tasks. It also
 * checks that the serial-number labels on the pallet match the stock of location-tracked serial
 * items, and finally asks ProcessCommonController to create the inbound instruct.
 */
using Newtonsoft.Json;

using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WCS.Commom;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;

using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs.CreateInstructs
{
    /// <summary>
    /// 搬运类
    /// </summary>
    public class CreateMove : CreateInstructStrategy
    {
        public CreateMove(double warehouseId, string lpn, string startAddr, Pile pile) : base(warehouseId, lpn, startAddr, pile)
        {
        }

        protected override OperationType OperationType { get; set; } = OperationType.Move;

        /// <summary>
        /// 校验物料托盘上序列号跟库存的数量是否一致
        /// </summary>
        /// <param name="onhands"></param>
        /// <param name="itemStockDataDict"></param>
        /// <exception cref="ValidationException"></exception>
        private void ValidateMoveLpnData(string lpn, IList<LabelSnLocationData> labelSns, EntityList<LotLpnOnhand> onhands, Dictionary<double, ItemStockData> itemStockDataDict)
        {
            //位置跟踪的序列号物料Ids.
            var locationTrackingItemIds = itemStockDataDict.Where(p => p.Value != null && p.Value.IsSerialNumber.HasValue && p.Value.IsSerialNumber.Value &&
            p.Value.SerialModel == SerialModel.LocationTracking).Select(p => p.Key).ToDictionary(p => p, p => p);
            //序列号托盘上序列号的数量
            decimal sumSNQtyFromSnLabel = labelSns.Where(p => p.SNState == SNState.InStock && locationTrackingItemIds.ContainsKey(p.ItemId)).Sum(p => p.Qty);
            //库存的数量
            decimal sumOnhandQty = onhands.Where(p => locationTrackingItemIds.ContainsKey(p.ItemId)).Sum(p => p.Qty);
            // Only items flagged as serial-numbered with LocationTracking take part, and the
            // dictionary serves as a set of their ids. Labels count only in the InStock state. For
            // example, labels totalling 3 against stock of 5 for those items throws, while
            // untracked items are ignored on both sides.
            if (sumSNQtyFromSnLabel != sumOnhandQty)
            {
                throw new ValidationException("垛码:[{0}]的序列号数量汇总:[{1}]不等于位置跟踪序列号物料的库存现有量汇总:[{2}]".L10nFormat(lpn, sumSNQtyFromSnLabel, sumOnhandQty));
            }
        }

        /// <summary>
        /// Stock is fetched by pallet code alone. Validation and instruct creation are delegated to
        /// ProcessCommonController, with the serial check run between them.
        /// </summary>
        private void CreateMoveInWHInstruct(string lpn, string startAddr, List<TaskManagement> moveTasks, InstructRequestData instructData = null)
        {
            InvOnhandController invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            ItemExtController itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            ProcessCommonController processCommonController = AppRuntime.Service.Resolve<ProcessCommonController>();

            //根据参数传入的库存属性值才进行查询,参数传入的值为NULL或没传值,默认只取上架的库存.
            EntityList<LotLpnOnhand> lotLpnOnhands = invOnhandController.GetLotLpnOnhands(lpn, true);

            #region 验证库存及任务的合法性

            //校验库存
            processCommonController.ValidateLpnOnhand(lpn, lotLpnOnhands, moveTasks);

            #endregion 验证库存及任务的合法性

            #region 获取任务上库存物料序列号托盘上的出库位置
            //获取当前垛的物料.
            List<double> itemIds = lotLpnOnhands.Select(p => p.ItemId).Distinct().ToList();
            // ToDictionary throws if two stock-data rows share an ItemId.
            Dictionary<double, ItemStockData> itemStockDataDict = itemExtController.GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
            var allLabelSns = packingLabelSnService.GetLabelSnLocationDatasByLpn(lpn);
            // The serial count check runs only when the pallet carries serial labels. With none,
            // it is skipped even for tracked items.
            if (allLabelSns.Any())
            {
                ValidateMoveLpnData(lpn, allLabelSns, lotLpnOnhands, itemStockDataDict);
            }

            #endregion 获取任务上库存物料序列号托盘上的出库位置
            //WCS创建指令.
            processCommonController.CreateInInstruct(lpn, startAddr, moveTasks, instructData);
        }


        protected override List<TaskManagement> GetOperationTasks(List<TaskManagement> lpnTasks)
        {
            // Assigned tasks qualify only when assigned to the current user, while released and
            // in-process tasks qualify for anyone.
            var tasks = lpnTasks.Where(p => p.OperationType == OperationType && (p.State == TaskState.InProcess ||
                (p.State == TaskState.Assigned && p.GetById == AppRuntime.IdentityId) || p.State == TaskState.Release)).ToList();
            if (!tasks.Any())
            {
                throw new ValidationException("垛号[{0}]下不存在操作类型为[{1}]，状态为“执行中、释放、指定”的任务"
                    .L10nFormat(Lpn, OperationType.ToLabel()));
            }
            return tasks;
        }

        protected override void CreateInstruct(string lpn, string startAddr, List<TaskManagement> tasks, InstructRequestData instructData = null)
        {
            // HandleInstruct has already passed the list through GetOperationTasks, so filtering
            // again yields the same tasks.
            var moveTasks = GetOperationTasks(tasks);
            CreateMoveInWHInstruct(lpn, startAddr, moveTasks, instructData);
        }
    }
}
