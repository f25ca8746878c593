/*
 * Serves the daily machine-start and output forecast. One method pages through stored forecasts
 * filtered by a criteria object, one saves an edited record, and one seeds tomorrow's empty rows
 * for a fixed set of factories and processes. Seeding first reads the rows that already exist for
 * that date and adds only the missing combinations, so repeated calls add no duplicates.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Services;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Rbac;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.ProductQtyPredicts
{
    /// <summary>
    /// 当日开机及产量预测 Controller。
    /// </summary>
    public class ProductQtyPredictController : DomainController
    {
        /// <summary>
        /// 查询当日开机信息及产量预测
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ProductQtyPredict> GetProductQtyPredictList(ProductQtyPredictCriteria criteria)
        {
            var query = this.Query<ProductQtyPredict>();
            // A null, zero or negative factory or process id leaves that field unfiltered.
            if (criteria.FactoryId != null && criteria.FactoryId > 0)
            {
                query.Where(p => p.FactoryId == criteria.FactoryId);
            }
            if (criteria.ProcessId != null && criteria.ProcessId > 0)
            {
                query.Where(p => p.ProcessId == criteria.ProcessId);
            }

            // Both date bounds are optional and inclusive, so a range with only a begin value
            // returns that day and every later day.
            if (criteria.ProductDate != null && criteria.ProductDate.BeginValue.HasValue) query.Where(p => p.ProductDate >= criteria.ProductDate.BeginValue.Value);
            if (criteria.ProductDate != null && criteria.ProductDate.EndValue.HasValue) query.Where(p => p.ProductDate <= criteria.ProductDate.EndValue.Value);

            EagerLoadOptions eagerLoadOptions = new EagerLoadOptions();
            // The list is paged by the criteria's PagingInfo, and view properties are eagerly
            // loaded with it.
            eagerLoadOptions.LoadWithViewProperty();
            return query.ToList(criteria.PagingInfo, eagerLoadOptions);
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="productQtyPredict"></param>
        /// <returns></returns>
        public virtual void SaveProductQtyPredict(ProductQtyPredict productQtyPredict)
        {
            productQtyPredict.Save();
        }


        /// <summary>
        /// 创建数据
        /// </summary>
        public virtual void CreateProductQtyPredict()
        {
            // Only factories coded 1610 or 1010 that belong to the current inventory organisation
            // are used.
            var factoryList = this.Query<Enterprise>().Where(p => (p.Code == "1610" || p.Code == "1010") && p.InvOrgId == AppRuntime.InvOrg).ToList();
            var processCodeList = new List<string> { "LS", "QS", "JN", "HD", "KDKBZ", "KDKRCL" };
            var processList = this.Query<Process>().Where(p => processCodeList.Contains(p.Code)).ToList();
            var productQtyPredictList = new EntityList<ProductQtyPredict>();
            // Tomorrow's date with no time part, which is the only date this method creates rows
            // for.
            var productDate = DateTime.Now.Date.AddDays(1);
            //调度员界面只能建下一天的数据
            //调度员在第二天需手动将日期修改为当日，产量预测冻结不能再被修改            
            var ExistProductQtyPredictList = this.Query<ProductQtyPredict>().Where(p => p.ProductDate == productDate).ToList();
            foreach (var process in processList)
            {
                foreach (var factory in factoryList)
                {
                    var productQtyPredict = ExistProductQtyPredictList.Where(p => p.ProcessId == process.Id && p.FactoryId == factory.Id).FirstOrDefault();

                    if (productQtyPredict != null)
                    {
                        continue;
                    }

                    //10特殊工厂没有海底工序

                    if (factory.Code == "1010" && (process.Code == "HD" || process.Code == "KDKBZ" || process.Code == "KDKRCL"))
                    {
                        continue;
                    }

                    productQtyPredict = new ProductQtyPredict();
                    productQtyPredict.ProductDate = productDate;
                    productQtyPredict.FactoryId = factory.Id;
                    productQtyPredict.ProcessId = process.Id;
                    productQtyPredictList.Add(productQtyPredict);
                }
            }

            // All new rows are saved in one call. If every combination already exists, the list is
            // empty.
            productQtyPredictList.Save();
        }
    }
}
