/*
 * Copies a product model's registration number and effective day onto the records tied to one
 * received serial (its ASN detail, its packing label extension rows and its lot), always into the
 * LotAtt06 and LotAtt11 fields.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt.Receipt
{
    /// <summary>
    /// 收货明细控制器
    /// </summary>
    public class AsnDetailController : DomainController
    {
        public virtual void BindRegisterInfo(AsnSn sn)
        {
            var item = sn.Item;
            if (item is null)
            {
                return;
            }

            // Nothing is written when the model or its RegisterInfo is absent, so existing values
            // on the detail, label and lot stay as they were.
            var registerInfo = item.Model?.RegisterInfo;
            if (registerInfo is not null)
            {
                var asnDetail = sn.AsnDetail;
                if (asnDetail is not null)
                {
                    asnDetail.LotAtt06 = registerInfo.RegisterNo!;
                    asnDetail.LotAtt11 = registerInfo.EffectDay!;
                    RepositoryFactory.Save(asnDetail);
                }
                // Runs even when AsnDetail is null; labels are matched by the serial's SN and lots
                // by its LotCode.
                DB.Update<PackingLabelEx>()
                    .Where(t => t.No == sn.SN)
                    .Set(t => t.LotAtt06, registerInfo.RegisterNo)
                    .Set(t => t.LotAtt11, registerInfo.EffectDay)
                .Execute();
                DB.Update<Lot>()
                    .Where(t => t.Code == sn.LotCode)
                    .Set(t => t.LotAtt06, registerInfo.RegisterNo)
                    .Set(t => t.LotAtt11, registerInfo.EffectDay)
                    .Execute();
            }
        }
    }
}
