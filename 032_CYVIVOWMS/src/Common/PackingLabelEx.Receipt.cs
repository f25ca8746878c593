/*
 * Adds receipt-side names to the packing label: BillDtlId reads and writes SourceId, and
 * AssignableData reads and writes ItemExtProp, so each pair shares one stored value.
 */
namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 标签在收货上架中的叫法
    /// </summary>
    public partial class PackingLabelEx
    {
        /// <summary>来源单据明细Id（即 SourceId，收货标签为ASN明细Id）</summary>
        public double? BillDtlId
        {
            get { return this.SourceId; }
            set { this.SourceId = value; }
        }

        /// <summary>标签的可分配数据（即物料扩展属性）</summary>
        public string AssignableData
        {
            get { return this.ItemExtProp; }
            set { this.ItemExtProp = value; }
        }
    }
}
