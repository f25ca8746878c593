/*
 * Defines one row of an AQL sampling table: a lot size range with its sample size, accept count
 * AC, reject count RE and an AC1 value, owned by a SamplingAql through a required reference. The
 * non-nullable decimals default to 0 on a new row, so MaxLotSize and RE must be set before the
 * MinValue(1) attributes and the rules in SamplingValueConfig are met. SamplingValueConfig leaves
 * AC1 without a table column.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.QMS;

namespace CYVIVO.QMS.SamplingPlans
{
    
    /// <summary>
    /// 抽样AC/RE
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("抽样AC/RE")]//SamplingValue
    [DisplayMember(nameof(RE))]
    public class SamplingValue : DataEntity
    {
        /// <summary>
        /// 批量下限
        /// </summary>
        [Label("批量下限")]
        [MinValue(0)]
        public static readonly Property<decimal> MinLotSizeProperty = P<SamplingValue>.Register(e => e.MinLotSize);
        public decimal MinLotSize
        {
            get { return this.GetProperty(MinLotSizeProperty); }
            set { this.SetProperty(MinLotSizeProperty, value); }
        }

        /// <summary>
        /// 批量上限
        /// </summary>
        [Label("批量上限")]
        [MinValue(1)]
        public static readonly Property<decimal> MaxLotSizeProperty = P<SamplingValue>.Register(e => e.MaxLotSize);
        public decimal MaxLotSize
        {
            get { return this.GetProperty(MaxLotSizeProperty); }
            set { this.SetProperty(MaxLotSizeProperty, value); }
        }

        /// <summary>
        /// 样本数
        /// </summary>
        [Label("样本数")]
        [MinValue(0)]
        public static readonly Property<decimal> SampQtyProperty = P<SamplingValue>.Register(e => e.SampQty);
        public decimal SampQty
        {
            get { return this.GetProperty(SampQtyProperty); }
            set { this.SetProperty(SampQtyProperty, value); }
        }

        /// <summary>
        /// AC
        /// </summary>
        [Label("AC")]
        [MinValue(0)]
        public static readonly Property<decimal> ACProperty = P<SamplingValue>.Register(e => e.AC);
        /// <summary>
        /// SamplingValueConfig requires AC to stay below RE, but the gap is not fixed. AC 0 with RE
        /// 2 passes here, though the same pair fails the exactly-one-apart rule on SamplingStep.
        /// </summary>
        public decimal AC
        {
            get { return this.GetProperty(ACProperty); }
            set { this.SetProperty(ACProperty, value); }
        }

        /// <summary>
        /// RE
        /// </summary>
        [Label("RE")]
        [MinValue(1)]
        public static readonly Property<decimal> REProperty = P<SamplingValue>.Register(e => e.RE);
        public decimal RE
        {
            get { return this.GetProperty(REProperty); }
            set { this.SetProperty(REProperty, value); }
        }

        /// <summary>
        /// AQL加严一级后正常检验抽样方案的接收数
        /// </summary>
        [Label("AQL加严一级后正常检验抽样方案的接收数")]
        public static readonly Property<decimal?> AC1Property = P<SamplingValue>.Register(e => e.AC1);
        /// <summary>
        /// AC1 is nullable, and it is the only property here that SamplingValueConfig leaves
        /// without a table column.
        /// </summary>
        public decimal? AC1
        {
            get { return this.GetProperty(AC1Property); }
            set { this.SetProperty(AC1Property, value); }
        }

        /// <summary>
        /// 抽样AQL
        /// </summary>
        [Label("抽样AQL")]
        public static readonly IRefIdProperty SamplingAqlIdProperty = P<SamplingValue>
            .RegisterRefId(e => e.SamplingAqlId, ReferenceType.Required);
        /// <summary>
        /// The id is non-nullable and uses ReferenceType.Required, so each row must point at a
        /// SamplingAql. It is read with GetRefId instead of the nullable variant used on
        /// SamplingStep.
        /// </summary>
        public double SamplingAqlId
        {
            get { return this.GetRefId<double>(SamplingAqlIdProperty); }
            set { this.SetRefId(SamplingAqlIdProperty, value); }
        }

        public static readonly RefEntityProperty<SamplingAql> SamplingAqlProperty = P<SamplingValue>
            .RegisterRef(e => e.SamplingAql, SamplingAqlIdProperty);
        public SamplingAql SamplingAql
        {
            get { return this.GetRefEntity(SamplingAqlProperty); }
            set { this.SetRefEntity(SamplingAqlProperty, value); }
        }

    }
}
