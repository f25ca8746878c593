/*
 * Empty subclass: BillPrintable<SluggishOnhandList> supplies all the printing behaviour, and the
 * entity's attribute refers to it.
 */
using CYVIVO.Common.Prints;

namespace CYVIVO.WMS.Statistics.Sluggish
{
    [System.ComponentModel.DisplayName("呆滞库存汇总清单")]
    [System.SerializableAttribute()]
    public class SluggishOnhandListPrintable : BillPrintable<SluggishOnhandList>
    {

    }
}
