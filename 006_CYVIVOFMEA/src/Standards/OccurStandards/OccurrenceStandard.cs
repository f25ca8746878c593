using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;


namespace CYVIVO.FMEA.Standards.OccurStandards
{
    /// <summary>
    /// 发生度标准
    /// </summary>
    [Label("发生度（O）")]
    [DisplayMember(nameof(Index))]
    [Serializable]
    [RootEntity]
    public class OccurrenceStandard : DataEntity
    {
        /// <summary>
        /// 构造一个OccurrenceStandard实例.
        /// </summary>
        protected OccurrenceStandard()
        {
        }

        #region 基本属性

        /// <summary>
        /// 等级
        ///<property name="名称" cn="O" />
        ///<property name="标识" cn="Index" />
        ///<property name="数据类型" cn="int" />
        ///<property name="是否自动生成" cn="false" />
        /// </summary>
        [Label("O")]
        public static readonly Property<int> IndexProperty =
            P<OccurrenceStandard>.Register<int>(e => e.Index);

        /// <summary>
        /// 等级
        ///<property name="名称" cn="O" />
        ///<property name="标识" cn="Index" />
        ///<property name="数据类型" cn="int" />
        ///<property name="是否自动生成" cn="false" />
        /// </summary>
        public int Index
        {
            // Grade value used by every DAO to sort results in descending order; no range is
            // enforced here.
            get { return GetProperty(IndexProperty); }
            // Stored through SetProperty; duplicates within one parent standard are not rejected
            // at this level.
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// 父类FMEA标准的Id
        /// </summary>
        [Label("评估标准")]
        public static readonly IRefIdProperty FmeaStandardIdProperty = P<OccurrenceStandard>.RegisterRefId<double>(e => e.FmeaStandardId , ReferenceType.Aggregation);
        /// <summary>
        /// 父类FMEA标准的Id
        /// </summary>
        public double FmeaStandardId
        {
            // Reference id stored as a double; the cast assumes a value is present when this is
            // read.
            get { return (double)GetRefId(FmeaStandardIdProperty); }
            // The aggregation reference ties the grade's lifetime to its parent standard.
            set { SetRefId(FmeaStandardIdProperty, value); }
        }
        /// <summary>
        /// 父类FMEA标准
        /// </summary>
        public static readonly RefEntityProperty<FmeaStandard> FmeaStandardProperty =
            P<OccurrenceStandard>.RegisterRef<FmeaStandard>(e => e.FmeaStandard, FmeaStandardIdProperty);
        /// <summary>
        /// 父类FMEA标准
        /// <property name="标识" code="FmeaStandard" as="父类FMEA标准" />
        /// <property name="类型" code="FMEA标准" />
        /// </summary>
        public FmeaStandard FmeaStandard
        {
            // Resolved through the reference registered on FmeaStandardId.
            get { return GetRefEntity(FmeaStandardProperty); }
            // Setting the entity also sets the reference id it is registered with.
            set { SetRefEntity(FmeaStandardProperty, value); }
        }

        #endregion
    }
}
