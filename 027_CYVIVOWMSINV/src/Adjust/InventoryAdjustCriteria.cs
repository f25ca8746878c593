/*
 * A query entity whose Fetch filters InventoryAdjust records by three optional inputs and returns
 * one page, newest CreateDate first. Each input applies only when it is set. No matches by
 * substring and AdjustState by equality. ItemManagerName goes through a lookup from employees to
 * the items they manage to the adjustment detail lines that use those items.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 库存调整查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("库存调整查询实体")]
    public class InventoryAdjustCriteria : Criteria
    {
        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<InventoryAdjustCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<AdjustState?> AdjustStateProperty = P<InventoryAdjustCriteria>.Register(e => e.AdjustState);
        public AdjustState? AdjustState
        {
            get { return GetProperty(AdjustStateProperty); }
            set { SetProperty(AdjustStateProperty, value); }
        }

        /// <summary>
        /// 物料管理员
        /// </summary>
        [Label("物料管理员")]
        public static readonly Property<string> ItemManagerNameProperty = P<InventoryAdjustCriteria>.Register(e => e.ItemManagerName);
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }

        protected override EntityList Fetch()
        {
            var query = RepositoryFactory.Query<InventoryAdjust>();
            if (!string.IsNullOrEmpty(No))
                query.Where(p => p.No.Contains(No));
            if (AdjustState != null)
                query.Where(p => p.AdjustState == AdjustState.Value);
            // 明细物料的管理员姓名包含输入
            if (!string.IsNullOrEmpty(ItemManagerName))
            {
                // Employees whose name contains the text are loaded first, then every item managed
                // by one of them. An adjustment is kept when any of its detail lines uses one of
                // those items. If no employee matches, both id lists are empty and no adjustment
                // passes.
                var empIds = RepositoryFactory.Query<Employee>().Where(p => p.Name.Contains(ItemManagerName)).ToList().Select(p => p.Id).ToList();
                var itemIds = RepositoryFactory.Query<Item>().Where(p => empIds.Contains(p.ItemManagerId.Value)).ToList().Select(p => p.Id).ToList();
                query.Exists<InventoryAdjustDetail>((a, d) => d.Where(p => p.InventoryAdjustId == a.Id && itemIds.Contains(p.ItemId)));
            }
            // PagingInfo is inherited from the criteria base and limits the result to one page.
            // View properties are eagerly loaded with it.
            return query.OrderByDescending(p => p.CreateDate).ToList(PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
