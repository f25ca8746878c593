using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;


namespace CYVIVO.FMEA.Standards.SeverityStandards
{
    /// <summary>
    /// 严重度标准
    ///<property name="功能描述" cn="严重度标准" />
    /// </summary>
    [Label("严重度（S）")]
    [DisplayMember(nameof(Index))]
    [Serializable]
    [RootEntity]
    public class SeverityStandard : DataEntity
    {
        /// <summary>
        /// 构造一个SeverityStandard实例.
        /// </summary>
        protected SeverityStandard()
        {
        }

        /// <summary>
        /// 等级
        ///<property name="名称" cn="S" />
        ///<property name="标识" cn="Index" />
        ///<property name="数据类型" cn="int" />
        ///<property name="是否自动生成" cn="false" />
        /// </summary>
        [Label("S")]
        public static readonly Property<int> IndexProperty =
            P<SeverityStandard>.Register<int>(e => e.Index);

        /// <summary>
        /// 等级
        ///<property name="名称" cn="S" />
        ///<property name="标识" cn="Index" />
        ///<property name="数据类型" cn="int" />
        ///<property name="是否自动生成" cn="false" />
        /// </summary>
        public int Index
        {
            // Grade value, shown as the display member of every severity type; no range is
            // enforced here.
            get { return GetProperty(IndexProperty); }
            // Stored through SetProperty; any value, duplicates included, is accepted at this
            // level.
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// 影响
        ///<property name="名称" cn="影响" />
        ///<property name="标识" cn="Effect" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("影响")]
        [MaxLength(1000)]
        public static readonly Property<string> EffectProperty =
            P<SeverityStandard>.Register<String>(e => e.Effect);

        /// <summary>
        /// 影响
        ///<property name="名称" cn="影响" />
        ///<property name="标识" cn="Effect" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string Effect
        {
            // Read through the registered managed property; there is no backing field.
            get { return GetProperty(EffectProperty); }
            // Stored through SetProperty so the framework sees the change.
            set { SetProperty(EffectProperty, value); }
        }

        /// <summary>
        /// 企业或系列产品示例
        ///<property name="名称" cn="企业或系列产品示例" />
        ///<property name="标识" cn="Example" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        [Label("企业或产品示例")]
        [MaxLength(1000)]
        public static readonly Property<string> ExampleProperty =
            P<SeverityStandard>.Register<String>(e => e.Example);

        /// <summary>
        /// 企业或系列产品示例
        ///<property name="名称" cn="企业或系列产品示例" />
        ///<property name="标识" cn="Example" />
        ///<property name="数据类型" cn="String" />
        ///<property name="长度" cn="1000" />
        /// </summary>
        public string Example
        {
            // Read through the registered managed property; there is no backing field.
            get { return GetProperty(ExampleProperty); }
            // Stored through SetProperty so the framework sees the change.
            set { SetProperty(ExampleProperty, value); }
        }

        /// <summary>
        /// 父类FMEA标准的Id
        /// </summary>
        [Label("评估标准")]
        public static readonly IRefIdProperty FmeaStandardIdProperty = P<SeverityStandard>.RegisterRefId<double>(e => e.FmeaStandardId , ReferenceType.Aggregation);
        /// <summary>
        /// 父类FMEA标准的Id
        /// </summary>
        public double FmeaStandardId
        {
            // The reference id is stored as a double, and the cast assumes a value is present when
            // this is read.
            get { return (double)GetRefId(FmeaStandardIdProperty); }
            // Changing the id moves the grade to another parent standard. The aggregation
            // reference ties the grade's lifetime to that parent.
            set { SetRefId(FmeaStandardIdProperty, value); }
        }
        /// <summary>
        /// 父类FMEA标准
        /// </summary>
        public static readonly RefEntityProperty<FmeaStandard> FmeaStandardProperty =
            P<SeverityStandard>.RegisterRef<FmeaStandard>(e => e.FmeaStandard, FmeaStandardIdProperty);
        /// <summary>
        /// 父类FMEA标准
        /// <property name="标识" code="FmeaStandard" as="父类FMEA标准" />
        /// <property name="类型" code="FMEA标准" />
        /// </summary>
        public FmeaStandard FmeaStandard
        {
            // Resolved from FmeaStandardId through the registered reference, so it always follows
            // that id.
            get { return GetRefEntity(FmeaStandardProperty); }
            // Setting the entity also sets the reference id it is registered with.
            set { SetRefEntity(FmeaStandardProperty, value); }
        }


    }
}
