/*
 * Queries and updates around special contracts. It loads contracts by contract number, lists their
 * detail rows with paging (by group or all groups), and summarizes customers and product types for
 * sale orders named in a slash-separated contract string. It also sets the State of SportSlikModel
 * rows. Each method runs its own queries, and none depends on another being called first.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain.Validation;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;
using CYVIVO.WMS.Shipment.Shipment.SaleOutSO;
using SaleOrder = CYVIVO.SO.SaleOrders.SaleOrder;

namespace CYVIVO.MES.SpecialContracts
{
    public class SpecialContractController : DomainController
    {
        /// <summary>
        /// 根据合同编号查询
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>
        public virtual EntityList<SpecialContract> GetSpecialContractByNO(List<string> codes)
        {
            // The code list is handed to SplitContains, whose lambda filters on ContractId for
            // each subset it receives and eager-loads view properties.
            return codes.SplitContains(nos => this.Query<SpecialContract>().Where(p => nos.Contains(p.ContractId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 获取明细
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<SpecialContractDetail> GetDetail(double Id, PagingInfo pagingInfo,GroupTypeEnum GroupType)
        {
            // Filters by both parent id and group, ordered by Id so paged results come back in a
            // stable order.
            var result = this.Query<SpecialContractDetail>().Where(x => x.SpContractId == Id && x.GroupType== GroupType).OrderBy(p => p.Id)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }
        public virtual EntityList<SpecialContractDetail> GetDetailAll(double Id, PagingInfo pagingInfo)
        {
            var result = this.Query<SpecialContractDetail>().Where(x => x.SpContractId == Id).OrderBy(p => p.GroupType).OrderBy(p => p.Id)
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }
        /// <summary>
        /// 根据合同号获得订单信息
        /// </summary>
        /// <param name="ContractNo"></param>
        /// <returns></returns>
        public virtual ReturnInfo GetContractData(string ContractNo)
        {
            ReturnInfo result = new ReturnInfo();
            
                    // For example, "SO1/SO2/SO1" gives ["SO1","SO2"], so duplicates are removed
                    // before the order query.
                    List<string> codeList = ContractNo.Split('/').Distinct().ToList();

                    var saleOrders = this.Query<SaleOrder>().Where(p => codeList.Contains(p.Code)).ToList();

                    // Names are de-duplicated, so several orders for one customer yield one name.
                    var customNames = saleOrders.Select(p => p.Customer.Name).Distinct().ToList();

                    var str =  "";
                    foreach (var item in saleOrders)
                    {
                        foreach (var detail in item.SaleOrderDetailList)
                        {
                            // Each product type is appended with a trailing ';', so the split
                            // below always ends with an empty entry; types A, B, A become "A;B;A;"
                            // and then [A, B, ""].
                            str = str + detail.Item.ProductType + ";";

                        }
                    }
                    var productTypeNames = str.Split(';').Distinct().ToList();

                // TrimEnd drops the trailing full-width comma left when the last entry is empty.
                result.CustomName = string.Join("，", customNames).TrimEnd('，');
                // With product types [A, B, ""] the join gives "A，B，" and TrimEnd yields "A，B".
                // With no matching orders the result is an empty string.
                result.ProductType = string.Join("，", productTypeNames).TrimEnd('，');
                    
            return result;
        }

        /// <summary>
        /// Two display strings returned by GetContractData, each a list joined with full-width
        /// commas.
        /// </summary>
        [Serializable]
        public class ReturnInfo
        {
            /// <summary>
            /// 客户名称
            /// </summary>
            public string CustomName { get; set; }

            /// <summary>
            /// 产品类型
            /// </summary>
            public string ProductType { get; set; }
        }

        /// <summary>
        /// 根据ID设置状态
        /// </summary>
        /// <param name="Ids"></param>
        public virtual void DeleteMode(List<double> Ids)
        {
            // Rows are not removed. Each SportSlikModel matched by Id gets State One, and the
            // whole list is saved in one call. Ids with no matching row are ignored.
            var list = this.Query<SportSlikModel>().Where(p => Ids.Contains(p.Id)).ToList();
            foreach (var item in list)
            {
                item.State = ModelState.One;
            }
            //保存列表
            RepositoryFactory.Save(list);
        }
    }
}
