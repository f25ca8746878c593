/*
 * Enumerates customer-bill dispositions, numbered zero to three: rework or repair, sluggish,
 * concession and scrapped.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.CustomerBills
{
    public enum CustomerSolutionType
    {
        [Label("返工返修")]
        ReworkRepair = 0,
        [Label("呆滞")]
        Sluggish = 1,
        [Label("让步")]
        Concession = 2,
        [Label("报废")]
        Scrapped = 3,
    }
}
