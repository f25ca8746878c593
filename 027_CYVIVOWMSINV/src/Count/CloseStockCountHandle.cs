/*
 * Has one option, value 0, which carries results into the next stock count.
 */
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using CYVIVO.LES;
using CYVIVO.Resources;

namespace CYVIVO.WMS.INV.Count
{
    public enum CloseStockCountHandle
    {
      
        [Label("累加到下一盘点单")]
        Accumulation = 0,
    
    }
}
