/*
 * Holds the settings for splitting one order (quantity, date window, interval and unit) plus two
 * stored lists of split details, and exposes sorted views of those lists. Each view is rebuilt
 * from its stored list on every read, keeping only PoType 1 entries and ordering them by
 * ProductOrderCode, then Code.
 */
using System;
using System.Linq;
using System.Timers;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;





namespace CYVIVO.APS.AdvancePlan.Simulations
{
    [Serializable()]
    public class SplitOrderSetting
    {
        public double OrderId { get; set; }

        public string Code { get; set; }

        public string ProcessTechCode { get; set; }

        public decimal Qty { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public double Interval { get; set; }

        public SplitRangeUnit Unit { get; set; }

        public bool IsCascade { get; set; }

        public int iUnit { get { return (int)Unit; } set { Unit = (SplitRangeUnit)value; } }

        public BindingList<SplitOrderDetail> SplitPoOrderDetailList
        {
            get
            {
                if (string.IsNullOrEmpty(ProcessTechCode)) return new BindingList<SplitOrderDetail>();
                else
                {
                    BindingList<SplitOrderDetail> result = new BindingList<SplitOrderDetail>();
                    // The dash search starts two characters before the length of Code, so the
                    // suffix after the order code is found. For example, Code "PO1" starts the
                    // search at index 1, and in "PO1-02" the dash is found at index 3, giving
                    // ptSeq "-02" with the dash included. A missing dash would make Substring
                    // fail.
                    int dashIndex = ProcessTechCode.IndexOf("-", Code.Length - 2);
                    string ptSeq = ProcessTechCode.Substring(dashIndex, ProcessTechCode.Length - dashIndex);
                    SplitOrderDetailList.Where(p => p.PoType == 1 && p.Code.EndsWith(ptSeq)).OrderBy(p => p.ProductOrderCode).ThenBy(p => p.Code).ForEach(p => result.Add(p));
                    return result;
                }
            }
        }

        public BindingList<SplitOrderDetail> RelSplitPoOrderDetailList
        {
            get
            {
                BindingList<SplitOrderDetail> result = new BindingList<SplitOrderDetail>();
                RelSplitOrderDetailList.Where(p => p.PoType == 1 && p.IsEndNote).OrderBy(p => p.ProductOrderCode).ThenBy(p => p.Code).ForEach(p => result.Add(p));
                return result;
            }
        }

        /// <summary>
        /// Getter-only and created once per instance, so both views always read the current
        /// contents. Each view returns a new list, so adding to or removing from a view leaves
        /// these lists unchanged.
        /// </summary>
        public BindingList<SplitOrderDetail> SplitOrderDetailList { get; } = new BindingList<SplitOrderDetail>();
        public BindingList<SplitOrderDetail> RelSplitOrderDetailList { get; } = new BindingList<SplitOrderDetail>();
    }
}
