/*
 * Declares warehouse label operations. Lookups cover shelf life from an item and date, and the
 * color master batch from a lot. Other calls split a label by quantity, validate a label against
 * an ASN and unbind labels from their parents. The packing label queries return serial lists and
 * label trees keyed by label number.
 */
using CYVIVO.Services;
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Labels
{
    [Service(FallbackType = typeof(DefaultILabel))]
    public interface ILabel
    {
        /// <summary>
        /// The return type is DateTime?, so callers must handle the case where no shelf life date
        /// can be given.
        /// </summary>
        DateTime? GetShelfLifeDate(double itemId, DateTime date);

        /// <summary>
        /// The label is identified by its number string, and qty is a decimal, so fractional
        /// quantities are allowed.
        /// </summary>
        void CreateSplitLabel(string labelNo,decimal qty);
        string GetColorMasterBatchByLot(string lotCode);

        /// <summary>
        /// 检查标签是否属于该ASN单，不属于则拦截
        /// </summary>
        void ValidateAsnNo(string asnNo, string labelAsnNo, bool hasOutStorageSn, bool hasSnManage);

        /// <summary>
        /// 解除标签与上级（外箱、栈板）的绑定
        /// </summary>
        void LabelUnBinding(List<double> idList, bool isPt = false);

        /// <summary>
        /// 取标签号对应标签上的序列号（带所在标签）
        /// </summary>
        List<CYVIVO.EventMessages.WMS.Receipt.PackingLabelSnData> GetPackingLabelSnList(List<string> labelNos);

        /// <summary>
        /// 取标签及其下层所有标签，按标签号
        /// </summary>
        Dictionary<string, CYVIVO.EventMessages.WMS.Receipt.PackingLabelData> GetPackingLabelDatasTree(List<string> labelNos);
    }
}
