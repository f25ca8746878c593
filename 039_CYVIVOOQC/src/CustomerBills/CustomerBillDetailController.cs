/*
 * Loads one bill's detail rows ordered by Index, together with view properties, then fills each
 * row's unmapped TestResult by comma-joining its measured values.
 */
using System;
using System.Linq;

namespace CYVIVO.OQC.CustomerBills 
{
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using CYVIVO.EventMessages;
    using CYVIVO.Resources.Employees;
    using Newtonsoft.Json;
    using CYVIVO.MES.ProductionNotes;
    using CYVIVO.WMS.INV;
    using CYVIVO.Items;
    using CYVIVO.Common;
    using CYVIVO.QMS.Common;

    public class CustomerBillDetailController : DomainController 
    {
        public virtual EntityList<CustomerBillDetail> GetCustomerBillDetails(double customerBillId)
        {
            var details = Query<CustomerBillDetail>()
                .Where(p => p.CustomerBillId == customerBillId)
                .OrderBy(p => p.Index)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());

            // 读取测量值列表，生成测量结果
            details.ForEach(p =>
            {
                p.TestResult = string.Empty;
                p.CustomerCheckValList.ForEach(q =>
                {
                    p.TestResult += q.TestVal.ToString() + ",";
                });
                // Trim drops the comma left by the last append: values 5 and 7 build "5,7," and
                // become "5,7". An empty value list leaves an empty string.
                p.TestResult = p.TestResult.Trim(',');
            });

            return details;
        }
    }
}
