using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Labels
{
    public class DefaultILabel : ILabel
    {
        /// <summary>
        /// 根据入库时间和物料的保质期设置，获取该物料的保质期失效日期
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public DateTime? GetShelfLifeDate(double itemId, DateTime date)
        {
            // No shelf life is configured here, so no expiry date is returned.
            return null;
        }

        /// <summary>
        /// 拆分条码
        /// </summary>
        /// <param name="labelNo"></param>
        /// <param name="qty"></param>
        public void CreateSplitLabel(string labelNo, decimal qty)
        {
            // No split label is created for any labelNo or qty.
            return ;
        }
        /// <summary>
        /// 根据LOT获取关联色母批次
        /// </summary>
        public string GetColorMasterBatchByLot(string lotCode)
        {
            // An empty string means no colour masterbatch is linked to any lot.
            return "";
        }

        /// <summary>
        /// 检查标签是否属于该ASN单
        /// </summary>
        public void ValidateAsnNo(string asnNo, string labelAsnNo, bool hasOutStorageSn, bool hasSnManage)
        {
            // Without the receipt module only the label's own ASN number can be compared.
            if (asnNo != labelAsnNo)
                throw new CYVIVO.Domain.Validation.ValidationException("扫描标签不属于ASN单【" + asnNo + "】");
        }

        /// <summary>
        /// 解除标签绑定
        /// </summary>
        public void LabelUnBinding(List<double> idList, bool isPt = false)
        {
            // Without the label module there are no label bindings to remove.
            return;
        }

        /// <summary>
        /// 取序列号：没有标签模块时没有序列号
        /// </summary>
        public List<CYVIVO.EventMessages.WMS.Receipt.PackingLabelSnData> GetPackingLabelSnList(List<string> labelNos)
        {
            return new List<CYVIVO.EventMessages.WMS.Receipt.PackingLabelSnData>();
        }

        /// <summary>
        /// 取标签树：没有标签模块时没有标签
        /// </summary>
        public Dictionary<string, CYVIVO.EventMessages.WMS.Receipt.PackingLabelData> GetPackingLabelDatasTree(List<string> labelNos)
        {
            return new Dictionary<string, CYVIVO.EventMessages.WMS.Receipt.PackingLabelData>();
        }
    }
}
