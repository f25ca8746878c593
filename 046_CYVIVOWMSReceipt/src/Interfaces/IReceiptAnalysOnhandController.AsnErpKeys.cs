/*
 * Maps receipt notice lines to their ERP keys for the given notice numbers, keying each line by
 * its notice number directly followed by its line number.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class IReceiptAnalysOnhandController
    {
        /// <summary>
        /// 按ASN单号获取明细的ERP分录ID，键为ASN单号+行号
        /// </summary>
        public virtual Dictionary<string, string> GetAsnDtlErpKeyByAsnNos(List<string> asnNos)
        {
            var result = new Dictionary<string, string>();
            var nos = (asnNos ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            // Numbers go to the query in batches of 1000, so 2500 numbers give three queries of
            // 1000, 1000 and 500.
            for (int i = 0; i < nos.Count; i += 1000)
            {
                var part = nos.Skip(i).Take(1000).ToList();
                var details = Query<AsnDetail>().Join<Asn>((d, a) => d.AsnId == a.Id)
                    .Where<Asn>((d, a) => part.Contains(a.No))
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
                foreach (var d in details)
                {
                    // The indexer overwrites, so a repeated key keeps the last line's value
                    // instead of throwing.
                    result[d.AsnNo + d.LineNo] = d.ErpKey;
                }
            }
            return result;
        }
    }
}
