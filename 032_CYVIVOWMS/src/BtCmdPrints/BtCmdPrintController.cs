/*
 * Serves the Bluetooth print configuration screens. SearchDatas turns a BtCmdPrintCriteria into a
 * filtered, paged query; the criteria's Fetch calls it. SavingValidate keeps the default row
 * enabled and unique before a save. HasErpWarehouseRelate lets UnDelBtCmdPrintRule block deleting
 * a configuration that an ERP warehouse still references.
 */
using System;
using System.Data;
using System.Linq;

using CYVIVO.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Warehouses.BtCmdPrints;
using CYVIVO.Warehouses;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.EventMessages;

namespace CYVIVO.WMS.BtCmdPrints
{
    /// <summary>
    /// PDA蓝牙指令打印配置控制器
    /// </summary>
    public class BtCmdPrintController : DomainController
    {
        /// <summary>
        /// 根据条件查询
        /// </summary>
        public virtual EntityList<BtCmdPrint> SearchDatas(BtCmdPrintCriteria criteria)
        {
            // Each filter below is added only when its criterion is set, so empty criteria return
            // every row, paged by criteria.PagingInfo.
            IEntityQueryer<BtCmdPrint> queryer = this.Query<BtCmdPrint>();
            // Code and Name match as substrings. For example, a criteria Code of "BT" matches
            // stored codes "BT01" and "XBT".
            if (criteria.Code.IsNotEmpty())
                queryer.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.Name.IsNotEmpty())
                queryer.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.State.HasValue)
                queryer.Where(p => p.State == criteria.State);
            // A null IsDefault adds no filter. Yes and No map to the stored booleans true and
            // false.
            if (criteria.IsDefault == YesNo.Yes)
                queryer.Where(p => p.IsDefault == true);
            else if (criteria.IsDefault == YesNo.No)
                queryer.Where(p => p.IsDefault == false);
            // Both date bounds are inclusive and independent, so a begin date without an end date
            // gives an open-ended range.
            if (criteria.CreateDate.BeginValue.HasValue)
                queryer.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate.EndValue.HasValue)
                queryer.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            if (criteria.UpdateDate.BeginValue.HasValue)
                queryer.Where(p => p.UpdateDate >= criteria.UpdateDate.BeginValue.Value);
            if (criteria.UpdateDate.EndValue.HasValue)
                queryer.Where(p => p.UpdateDate <= criteria.UpdateDate.EndValue.Value);
            // View properties are eager-loaded together with the requested page.
            return queryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存前检查，缺省数据须为启用状态且只能有一条
        /// </summary>
        /// <param name="btCmdPts"></param>
        public virtual void SavingValidate(EntityList<BtCmdPrint> btCmdPts)
        {
            // Reads the first stored row already flagged default; every incoming row is compared
            // with it.
            BtCmdPrint defaultData = this.Query<BtCmdPrint>().Where(p => p.IsDefault).FirstOrDefault();
            BtCmdPrint savingDefault = null;
            btCmdPts.ForEach(pt =>
            {
                // A default row must be enabled. This check runs before the uniqueness checks.
                if (pt.IsDefault && pt.State != State.Enabled)
                    throw new ValidationException("启用状态数据才能设置缺省！".L10N());
                // Any incoming default row whose Id differs from the stored default's Id fails. A
                // different row can therefore become default only when no stored row is flagged
                // default.
                if (defaultData != null && defaultData.Id != pt.Id && pt.IsDefault)
                    throw new ValidationException("缺省状态的数据有且只能有一条！".L10N());
                // Within one save, at most one row may be flagged default.
                if (pt.IsDefault)
                {
                    // Two distinct objects in the same list that are both flagged default fail.
                    // The same object met twice passes.
                    if (savingDefault != null && !ReferenceEquals(savingDefault, pt))
                        throw new ValidationException("缺省状态的数据有且只能有一条！".L10N());
                    savingDefault = pt;
                }
            }
            );
            
        }

        /// <summary>
        /// 校验是否存在关联的ERP子库存
        /// </summary>
        public virtual bool HasErpWarehouseRelate(double Id)
        {
            // Loads every ERP warehouse whose BtCmdPrintId equals Id and returns true when at
            // least one is found.
            var erpwarelates = this.Query<CYVIVO.Warehouses.ErpWarehouse>().Where(p => p.BtCmdPrintId == Id).ToList();
            if (erpwarelates.Count == 0) return false;
            return true;
        }
    }
}
