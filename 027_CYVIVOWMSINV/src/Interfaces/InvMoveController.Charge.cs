/*
 * Forwards the charge-boxing reel-ID move models unchanged to SubmitSparePartsReedIdData with
 * false as its second argument; nothing else runs here.
 */
using System.Collections.Generic;
using CYVIVO.EventMessages.WMS.Data;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvMoveController
    {
        /// <summary>
        /// 充电装盒入库：序列号随所在外箱移到目标库位（不解绑外箱）
        /// </summary>
        public virtual void SubmitChargeReelIdData(List<SparePartRIDMoveModelBase> models)
        {
            SubmitSparePartsReedIdData(models, false);
        }
    }
}
