/*
 * Holds the validation, print and submit hooks for inventory adjustments and their detail lines,
 * each plugged into the domain framework through a base rule, print or event class. The printable
 * class returns the print column names for a header or detail type, and a row of values that must
 * follow the same order. The header rule checks the detail list as a whole and then each line
 * against the warehouse, the on-hand stock, the item's lots and the location state. The smaller
 * property rules require single fields to be filled in. The no-referenced rules stop a reason or
 * document subtype from being deleted while an adjustment still points to it.
 */
using CYVIVO.Common;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.INV.Adjust
{
/// <summary>
/// 库存调整明细保存物料扩展属性
/// </summary>
    [DisplayName("库存调整明细保存物料扩展属性")]
    [Description("库存调整明细物料扩展属性")]
    public class InventoryAdjustDetailSubmitted:OnSubmitted<InventoryAdjustDetail>
    {
        protected override void Invoke(InventoryAdjustDetail entity, EntitySubmittedEventArgs e)
        {
        }
    }
}
//================
namespace CYVIVO.WMS.INV.Adjust
{
#region 领域模型打印
    /// <summary>
    /// 库存调整打印
    /// </summary>
    [Serializable]
    [DisplayName("库存调整")]
    public class InventoryAdjustPrintable : CYVIVO.Common.Prints.BillPrintable<InventoryAdjust>
    {
        /// <summary>
        /// Starts from the base column list and appends extra names only when the type is the
        /// adjustment header or its detail. For any other type, including the default null, only
        /// the base list is returned.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string> R_query = base.GetPropertys(type).ToList();
            // These seven names must stay in the same order as the seven header values that
            // ConverterData appends.
            if (type == typeof(InventoryAdjust))
            {            
                R_query.Add("R_ReasonName");
                R_query.Add("R_WarehouseCode");
                R_query.Add("R_WarehouseName");
                R_query.Add("R_AuditName");

				#region
                R_query.Add("R_TableName");
                R_query.Add("R_CreateBy");
                R_query.Add("R_UpdateBy");
				#endregion

            }
            // These sixteen names pair one-to-one, in order, with the sixteen detail values in
            // ConverterData, so adding or moving a column means changing both places together.
            if (type == typeof(InventoryAdjustDetail))
            {
                R_query.Add("R_LineNo");
                R_query.Add("R_ItemCode");
                R_query.Add("R_ItemName");
                R_query.Add("R_ItemDesc");
                R_query.Add("R_ItemUnitName");
                R_query.Add("R_LotCode");
                R_query.Add("R_LocCode");
                R_query.Add("R_LocName");
                R_query.Add("R_Lpn");
                R_query.Add("R_Qty");
                R_query.Add("R_ActualQty");
                R_query.Add("R_AdjustQty");
                R_query.Add("R_ProjectNo");
                R_query.Add("R_StorerCode");
                R_query.Add("R_ExecutDate");       
                R_query.Add("R_ExecutorName");
            }
            return R_query;
        }

        /// <summary>
        /// Builds one print row by appending to the base string. Each value is followed by
        /// Separator, including the last one. A missing related object yields an empty field
        /// through the null-conditional reads and string concatenation, so the row never loses a
        /// position.
        /// </summary>
        public override string ConverterData(Object data)
        {
            string R_str = base.ConverterData(data);
            if (data is InventoryAdjust)
            {
                InventoryAdjust R_entity = data as InventoryAdjust;
                if (R_entity != null)
                {
                    R_str += R_entity.Reason?.Name + this.Separator + R_entity.Warehouse?.Code + this.Separator + R_entity.Warehouse?.Name + this.Separator + R_entity.AuditBy?.Name + this.Separator;
                    #region
                    // The table name is not stored on the entity. It is read from the repository's
                    // entity metadata for InventoryAdjust each time a header row is converted.
                    var d_meta = RepositoryFactory.Find<InventoryAdjust>().EntityMeta;
                    var tabAtt = d_meta.TableMeta;
                    var R_Tablename = tabAtt.TableName;
                    R_str += R_Tablename + this.Separator + R_entity.CreateBy + this.Separator + R_entity.UpdateBy + this.Separator;
                    #endregion
                }
            }

            if (data is InventoryAdjustDetail)
            {
                InventoryAdjustDetail R_entity = data as InventoryAdjustDetail;
                if (R_entity != null)
                {
                    // LineNo, the quantities and ExecutDate are concatenated using their default
                    // string form, so any number or date format comes from the current culture
                    // rather than from the print layer.
                    R_str += R_entity.LineNo + this.Separator + R_entity.Item?.Code + this.Separator + R_entity.Item?.Name + this.Separator +
                        R_entity.Item?.Description + this.Separator +R_entity.Item?.Unit?.Name + this.Separator + R_entity.Lot?.Code + this.Separator +
                        R_entity.StorageLocation?.Code + this.Separator + R_entity.StorageLocation?.Name + this.Separator + R_entity.Lpn + this.Separator +
                        R_entity.Qty + this.Separator + R_entity.ActualQty + this.Separator + R_entity.AdjustQty + this.Separator + R_entity.ProjectNo + this.Separator +
                        R_entity.StorerCode + this.Separator + R_entity.ExecutDate + this.Separator + R_entity.ExecutorBy?.Name + this.Separator;
                }
            }
            return R_str;
        }
    }
    #endregion
}
//================
namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 库存调整验证
    /// </summary>
    [DisplayName("库存调整验证规则")]
    [Description("库存调整验证规则")]
    public class InventoryAdjustValidateRule : EntityRule<InventoryAdjust>
    {
        /// <summary>
        /// Attached to the Id property and marked as needing the data source, because the checks
        /// below query stock, lots and locations.
        /// </summary>
        public InventoryAdjustValidateRule()
        {
            ConnectToDataSource = true;
            Property = InventoryAdjust.IdProperty;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var invAdjust = entity as InventoryAdjust;
            // Each check below assigns BrokenDescription instead of appending to it. When several
            // checks fail, only the message set last remains.
            if (invAdjust.InventoryAdjustDetailList.Count == 0)
                e.BrokenDescription = "明细页签必须有数据".L10N();
            // Lines are grouped on item, lot, LPN, location, storer, project and on-hand state,
            // with InventoryAdjustDetailComparer deciding equality. For each group the rule keeps
            // the highest line number and the number of lines in it.
            if (invAdjust.InventoryAdjustDetailList.Count > 0)
            {
				//明细验证
                var R_query = invAdjust.InventoryAdjustDetailList.GroupBy(p => new InventoryAdjustDetail { ItemId = p.ItemId, LotId = p.LotId, Lpn = p.Lpn, StorageLocationId = p.StorageLocationId, StorerCode = p.StorerCode, ProjectNo = p.ProjectNo, OnhandState = p.OnhandState }, (m, f) =>
                  new
                  {
                      Key = m,
                      LineNo = f.Max(p => p.LineNo),
                      Count = f.Count()
                  }, new InventoryAdjustDetailComparer());
                if (R_query.Any(p => p.Count > 1))
                {
                    var LineNo = R_query.Where(p => p.Count > 1).Select(p => p.LineNo).OrderBy(p => p);
                    e.BrokenDescription = "存在相同的明细行,行号[{0}]".L10nFormat(string.Join(",", LineNo));
                }
                // Each detail line is checked against its warehouse, the on-hand stock, the item's
                // lots and the state of its location.
                invAdjust.InventoryAdjustDetailList.ForEach(p =>
                {
                    //验证库存
                    var optionalParm = new InvOptionalParam
                    {
                        Lpn = p.Lpn,
                        StorerCode = p.StorerCode,
                        ProjectNo = p.ProjectNo,
                        State = p.OnhandState,
                        ItemExtProp = p.ItemExtProp
                    };
                    // A location is only compared when the navigation is loaded. The location must
                    // belong to the warehouse set on the header.
                    if (p.StorageLocation != null)
                        if (invAdjust.WarehouseId != p.StorageLocation.WarehouseId)
                            e.BrokenDescription = "明细行号[{0}]中库位[{1}]不是单据填写的仓库下的库位".L10nFormat(p.LineNo, p.StorageLocation.Code);

                    // Looks up the on-hand record for this location, item and lot code, narrowed
                    // by the LPN, storer, project, state and extended item properties collected
                    // above. If no record comes back, the two stock checks are skipped.
                    var lotLpnOnHand = AppRuntime.Service.Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>().
                           GetLotLpnOnhand(p.StorageLocationId, p.ItemId, p.Lot.Code, optionalParm);
                   
                    if (lotLpnOnHand != null)
                    {
					   // Applies only to documents still in Create state whose source is not
					   // WMS信息投送, and only to a negative adjustment. Example: AdjustQty -5 against
					   // AvailableQty 3 fails because 5 > 3, while -2 would pass.
					   if (invAdjust.SourceType != SourceType.WMS信息投送 && invAdjust.AdjustState == AdjustState.Create && 
                       p.AdjustQty != null && p.AdjustQty < 0 && Math.Abs(p.AdjustQty.Value) > lotLpnOnHand.AvailableQty)
                        {
						    e.BrokenDescription = "明细行号[{0}]物料[{1}]的调整数[{2}]不能大于库存可用数[{3}]".L10nFormat(p.LineNo, p.Item.Code,
                                Math.Abs(p.AdjustQty.Value),lotLpnOnHand.AvailableQty);
                        }
                        // Runs only for a real LPN, meaning one that is not empty and not the "*"
                        // placeholder, on a line whose Qty is not 0. A null Qty also counts as not
                        // 0. The line fails when the on-hand record for that LPN reports a
                        // different location.
                        if (!string.IsNullOrEmpty(p.Lpn) && p.Lpn != "*" && p.Qty != 0 && p.StorageLocationId != lotLpnOnHand.StorageLocationId)
                        {
                            e.BrokenDescription = "明细行号[{0}]的LPN[{1}]不允许同时在不同的库位中存在".L10nFormat(p.LineNo, p.Lpn);
                        }
                    }
                    //验证
                    var lots = AppRuntime.Service.Resolve<CYVIVO.Inventory.Commom.LotController>().GetItemLots(p.ItemId, p.Lot.Code, null, null, true);
                    if (lots.Count == 0 && invAdjust.AdjustState == AdjustState.Create)
                        e.BrokenDescription = "明细行号[{0}]的批次号[{1}]不属于物料编码[{2}]的批次".L10nFormat(p.LineNo, p.Lot.Code, p.Item.Code);

                    // The location is loaded again by id rather than through the navigation
                    // property. A frozen or disabled location fails, and an id that finds nothing
                    // is skipped.
                    var location = RF.GetById<StorageLocation>(p.StorageLocationId);
                    if (location != null)
                        if (location.IsFrozen || location.State == State.Disabled)
                            e.BrokenDescription = "明细行号[{0}]的库位[{1}]是禁用或者冻结状态".L10nFormat(p.LineNo, location.Code);
                });
            }
        }
    }
}
//================
namespace CYVIVO.WMS.INV.Adjust
{


    [DisplayName("单据小类不能为空验证规则")]
    [Description("单据小类不能为空验证规则")]
    public class InventoryAdjustTransactionRule : PropertyRule<InventoryAdjust>
    {
        protected override IManagedProperty Property
        {
            get { return InventoryAdjust.TransactionIdProperty; }
        }

        /// <summary>
        /// Every adjustment must carry a document subtype. A null TransactionId breaks the rule
        /// with a message pointing the user to the subtype setup.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            InventoryAdjust invAdjust = entity as InventoryAdjust;
            if (!invAdjust.TransactionId.HasValue)
                e.BrokenDescription = "基础数据不完整,请到单据小类模块维护操作类型的小类".L10N();
        }
    }
}
//================
namespace CYVIVO.WMS.INV.Adjust
{
    using CYVIVO.Domain;
	using CYVIVO.Domain.Collections;
    using CYVIVO.Domain.Validation;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Services;
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using CYVIVO.Resources;

    /// <summary>
    /// 删除验证时处理
    /// </summary>
    [DisplayName("事务原因删除验证规则")]
    [Description("库存调整引用事务原因，不能删除")]
    public class ReasonNoReferencedRule : NoReferencedRule<CYVIVO.Warehouses.Reason>
    {
        /// <summary>
        /// Registers InventoryAdjust.ReasonId as the referencing property, so a reason cannot be
        /// deleted while any adjustment points to it.
        /// </summary>
        public ReasonNoReferencedRule()
        {
            Properties.Add(InventoryAdjust.ReasonIdProperty);

            // The message builder casts the entity being deleted to a reason and uses only its
            // Code. The integer argument is not used.
            this.MessageBuilder = (IEntity o, int e) =>
            {
                var user = o as CYVIVO.Warehouses.Reason;
                return L10nString.Format("事务原因[{0}]已经被[{1}]引用，不能删除!", user.Code, "库存调整");
            };
        }
    }
}

namespace CYVIVO.WMS.INV.Adjust
{
    using CYVIVO.Domain;
	using CYVIVO.Domain.Collections;
    using CYVIVO.Domain.Validation;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Services;
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using CYVIVO.Resources;

    /// <summary>
    /// 删除验证时处理
    /// </summary>
    [DisplayName("单据小类被库存调整引用不允许删除")]
    [Description("单据小类被库存调整引用不允许删除")]
    public class TransactionReferenceInventoryAdjustRule : NoReferencedRule<CYVIVO.Inventory.Transactions.Transaction>
	{
		public TransactionReferenceInventoryAdjustRule()
        {
            // Uses the same pattern for document subtypes, blocking the delete while an
            // adjustment's TransactionId still refers to the subtype.
            Properties.Add(InventoryAdjust.TransactionIdProperty);

            this.MessageBuilder = (IEntity o, int e) =>
            {
                var user = o as CYVIVO.Inventory.Transactions.Transaction;
                return L10nString.Format("单据小类[{0}]已经被[{1}]引用，不能删除!", user.Code, "库存调整");
            };
        }
	}
}

namespace CYVIVO.WMS.INV.Adjust
{
    #region 行号非重复验证规则

    [DisplayName("库存调整明细行号非重验证规则")]
    [Description("库存调整明细行号非重验证规则")]
    public class InvAdjustDetailLineNoNotDuplicateRule : NotDuplicateRule<InventoryAdjustDetail>
    {
        /// <summary>
        /// The key is the parent adjustment id together with the line number. Line numbers must be
        /// unique inside one adjustment, but different adjustments may reuse them.
        /// </summary>
        public InvAdjustDetailLineNoNotDuplicateRule()
        {
            Properties.Add(InventoryAdjustDetail.InventoryAdjustIdProperty);
            Properties.Add(InventoryAdjustDetail.LineNoProperty);
            MessageBuilder = e =>
            {
                var cntAdjustDetail = e as InventoryAdjustDetail;
                return "库存调整明细已存在[{0}]行号".L10nFormat(cntAdjustDetail.LineNo);
            };
        }
    }
    #endregion
}
//================
namespace CYVIVO.WMS.INV.Adjust
{


    /// <summary>
    /// 现有数量验证
    /// </summary>
    [DisplayName("现有数量不能为空验证规则")]
    [Description("现有数量不能为空验证规则")]
    public class InventoryAdjustDetailQtyRule : PropertyRule<InventoryAdjustDetail>
    {
        protected override IManagedProperty Property
        {
            get { return InventoryAdjustDetail.QtyProperty; }
        }

        /// <summary>
        /// Breaks only when Qty is null. Zero or negative values are accepted here.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            InventoryAdjustDetail invAdjustDetail = entity as InventoryAdjustDetail;
            if (!invAdjustDetail.Qty.HasValue)
            {
                e.BrokenDescription = "现有数量不能为空!".L10N();
            }
        }
    }
}
//================
namespace CYVIVO.WMS.INV.Adjust
{


    /// <summary>
    /// 实际数量验证
    /// </summary>
    [DisplayName("实际数量不能为空验证规则")]
    [Description("实际数量不能为空验证规则")]
    public class InventoryAdjustDetailActualQtyRule : PropertyRule<InventoryAdjustDetail>
    {
        protected override IManagedProperty Property
        {
            get { return InventoryAdjustDetail.ActualQtyProperty; }
        }

        /// <summary>
        /// Breaks only when ActualQty is null. Its value is not compared with Qty or AdjustQty in
        /// this rule.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            InventoryAdjustDetail invAdjustDetail = entity as InventoryAdjustDetail;
            if (!invAdjustDetail.ActualQty.HasValue)
            {
                e.BrokenDescription = "实际数量不能为空!".L10N();
            }
        }
    }
}
//================
namespace CYVIVO.WMS.INV.Adjust
{


    /// <summary>
    /// 调整数量验证
    /// </summary>
    [DisplayName("调整数量不能为空验证规则")]
    [Description("调整数量不能为空验证规则")]
    public class InventoryAdjustDetailAdjustQtyRule : PropertyRule<InventoryAdjustDetail>
    {
        protected override IManagedProperty Property
        {
            get { return InventoryAdjustDetail.AdjustQtyProperty; }
        }

        /// <summary>
        /// Breaks only when AdjustQty is null. Whether a negative value is allowed is decided by
        /// the stock check in InventoryAdjustValidateRule, not here.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            InventoryAdjustDetail invAdjustDetail = entity as InventoryAdjustDetail;
            if (!invAdjustDetail.AdjustQty.HasValue)
            {
                e.BrokenDescription = "调整数量不能为空!".L10N();
            }
        }
    }
}
