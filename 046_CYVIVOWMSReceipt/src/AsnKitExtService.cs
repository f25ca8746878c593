/*
 * Checks a batch of ASN documents before audit and throws a ValidationException for the first rule
 * any of them breaks, naming every ASN that breaks it. The other members are virtual hooks for
 * urgent orders, solder paste packing labels and red card status. In this class they do nothing,
 * and the urgent item query returns an empty list, so any behavior comes from overrides. The
 * methods share no state and need no call order.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Labels;
using CYVIVO.Core.Common.Service;

namespace CYVIVO.WMS.Receipt
{
    public class AsnKitExtService : DomainService
    {
        /// <summary>
        /// 更新aps加急订单
        /// </summary>
        /// <param name="collectDetailIdList"></param>
        /// <param name="isCancel"></param>
        public virtual void UpdateApsUrgentOrder(List<double> collectDetailIdList, bool isCancel)
        {

        }

        /// <summary>
        /// 焊膏入库的打包标签By CollectDetailId
        /// </summary>
        /// <param name="asnDetail"></param>
        /// <param name="asnDetailSns"></param>
        /// <param name="labelSns"></param>
        /// <param name="itemStockData"></param>
        public virtual void SetSolderPastePackingLabelByCollect(AsnDetail asnDetail, List<AsnSn> asnDetailSns, IList<LabelSnLocationData> labelSns, ItemStockData itemStockData)
        {
        }

        /// <summary>
        /// 审核验证 
        /// </summary>
        /// <param name="asnList"></param>
        public virtual void ValidatAsnAuditData(EntityList<Asn> asnList)
        {
            // The rules run in a fixed order, so a batch that breaks several rules reports only
            // the first one. An empty list passes every rule. Any ASN whose state is not New
            // counts as already audited.
            List<string> asnCode = asnList.Where(p => p.AsnState != AsnState.New).Select(p => p.No).ToList();
            if (asnCode.Count > 0)
            {
                // Document numbers are joined with commas. For example, ASNs A2 and A3 give
                // "A2,A3" in the message.
                throw new ValidationException("ASN单号为:{0}已经被审核！".L10nFormat(string.Join(",", asnCode)));
            }
            asnCode = asnList.Where(p => !p.TransactionId.HasValue).Select(p => p.No).ToList();
            if (asnCode.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}单据小类不能为空！".L10nFormat(string.Join(",", asnCode)));
            }
            // ASNs with delivery enabled are exempt here. The next rule checks their delivery
            // details instead.
            List<string> emptyAsnDetailAsn = asnList.Where(p => p.AsnDetailList.Count == 0 && !p.IsEnableDelivery)
                .Select(p => p.No).ToList();
            if (emptyAsnDetailAsn.Count > 0)
            {
                throw new ValidationException("ASN单号为:[{0}]ASN明细没有数据，不能审核！，".L10nFormat(string.Join(",", emptyAsnDetailAsn)));
            }
            emptyAsnDetailAsn = asnList.Where(p => p.IsEnableDelivery && p.AsnDeliveryDetailList.Count == 0)
                .Select(p => p.No).ToList();
            if (emptyAsnDetailAsn.Count > 0)
            {
                throw new ValidationException("ASN单号为:{0}启用送货明细时,送货明细没有数据，不能审核！，".L10nFormat(string.Join(",", emptyAsnDetailAsn)));
            }

        }

        /// <summary>
        /// 获取加急的采集物料Id
        /// </summary>
        /// <returns></returns>
        public virtual List<double> GetUrgentItemId()
        {
            // A new list is returned on each call, so callers may change it.
            return new List<double>();
        }

        /// <summary>
        /// 获取红卡状态
        /// </summary>
        /// <param name="asnList"></param>
        /// <param name="type"></param>
        /// <param name="sns"></param>
        /// <param name="collectDetailIdList"></param>
        public virtual void GetIsRedCard(EntityList<Asn> asnList, int type, List<string> sns, List<double> collectDetailIdList = null)
        {
        }

    }
}
