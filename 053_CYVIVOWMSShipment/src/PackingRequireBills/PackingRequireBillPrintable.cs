using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using CYVIVO.LES.Warehouses;
using CYVIVO.Common.Prints;
using CYVIVO.Packages;
using CYVIVO.WMS.PostingOffices;
using CYVIVO.WMS.Items;
using System.Linq;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    [Serializable]
    [DisplayName("装箱需求单打印实体")]
    public class PackingRequireBillPrintable : BillPrintable<PackingRequireBill>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var proerpts = base.GetPropertys(type).ToList();

            // Exact type match only, so a null or any other type gets no customer columns.
            if (typeof(PackingRequireBill) == type)
            {
                proerpts.Add("R_CustomerCode");
                proerpts.Add("R_CustomerName");
            }


            return proerpts;
        }

        public override string ConverterData(object data)
        {
            var str = base.ConverterData(data);
            if (data is PackingRequireBill state)
            {
                // Code comes before name, matching GetPropertys. The separators are still written
                // when Customer is null, so the column count stays the same.
                str = $"{str}{state.Customer?.Code}{Separator}{state.Customer?.Name}{Separator}";
            }

            return str;
        }
    }
}
