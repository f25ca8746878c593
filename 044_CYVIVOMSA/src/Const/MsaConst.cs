using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Const
{
    /// <summary>
    /// MSA常数表：t 分布临界值、d2 常数、K1/K2/K3 系数与控制图常数，各为一个子列表。
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("MSA常数")]
    [DisplayMember("Name")]
    public class MsaConst : MasConstValueBase
    {
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<MsaConst>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        [Label("t值")]
        public static readonly ListProperty<EntityList<MsaConstT>> ListTProperty = P<MsaConst>.RegisterList(e => e.ListT);
        public EntityList<MsaConstT> ListT
        {
            get { return GetLazyList(ListTProperty); }
        }
        [Label("d2常数")]
        public static readonly ListProperty<EntityList<MsaConstD2>> ListD2Property = P<MsaConst>.RegisterList(e => e.ListD2);
        public EntityList<MsaConstD2> ListD2
        {
            get { return GetLazyList(ListD2Property); }
        }
        [Label("K1系数")]
        public static readonly ListProperty<EntityList<MsaConstK1>> ListK1Property = P<MsaConst>.RegisterList(e => e.ListK1);
        public EntityList<MsaConstK1> ListK1
        {
            get { return GetLazyList(ListK1Property); }
        }
        [Label("K2系数")]
        public static readonly ListProperty<EntityList<MsaConstK2>> ListK2Property = P<MsaConst>.RegisterList(e => e.ListK2);
        public EntityList<MsaConstK2> ListK2
        {
            get { return GetLazyList(ListK2Property); }
        }
        [Label("K3系数")]
        public static readonly ListProperty<EntityList<MsaConstK3>> ListK3Property = P<MsaConst>.RegisterList(e => e.ListK3);
        public EntityList<MsaConstK3> ListK3
        {
            get { return GetLazyList(ListK3Property); }
        }
        [Label("控制图常数")]
        public static readonly ListProperty<EntityList<ControlChartConst>> ListControlChartProperty = P<MsaConst>.RegisterList(e => e.ListControlChart);
        public EntityList<ControlChartConst> ListControlChart
        {
            get { return GetLazyList(ListControlChartProperty); }
        }
    }

    internal class MsaConstConfig : EntityConfig<MsaConst>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_CONST").MapAllProperties().EnablePhantoms();
        }
    }

    /// <summary>
    /// t值
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("t值")]
    public class MsaConstT : MasConstValueBase
    {
        [Label("自由度")]
        public static readonly Property<int> SampleQtyProperty = P<MsaConstT>.Register(e => e.SampleQty);
        public int SampleQty
        {
            get { return GetProperty(SampleQtyProperty); }
            set { SetProperty(SampleQtyProperty, value); }
        }
        [Label("α")]
        public static readonly Property<double> AlphaProperty = P<MsaConstT>.Register(e => e.Alpha);
        public double Alpha
        {
            get { return GetProperty(AlphaProperty); }
            set { SetProperty(AlphaProperty, value); }
        }
        [Label("t值")]
        public static readonly Property<double> ValueProperty = P<MsaConstT>.Register(e => e.Value);
        public double Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        public static readonly IRefIdProperty MsaConstIdProperty = P<MsaConstT>.RegisterRefId(e => e.MsaConstId, ReferenceType.Parent);
        public double MsaConstId
        {
            get { return (double)GetRefId(MsaConstIdProperty); }
            set { SetRefId(MsaConstIdProperty, value); }
        }
        public static readonly RefEntityProperty<MsaConst> MsaConstProperty = P<MsaConstT>.RegisterRef(e => e.MsaConst, MsaConstIdProperty);
        public MsaConst MsaConst
        {
            get { return GetRefEntity(MsaConstProperty); }
            set { SetRefEntity(MsaConstProperty, value); }
        }
    }

    internal class MsaConstTConfig : EntityConfig<MsaConstT>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_CONST_T").MapAllProperties().EnablePhantoms();
        }
    }

    /// <summary>
    /// d2常数
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("d2常数")]
    public class MsaConstD2 : MasConstValueBase
    {
        [Label("测量次数")]
        public static readonly Property<int> TestQtyProperty = P<MsaConstD2>.Register(e => e.TestQty);
        public int TestQty
        {
            get { return GetProperty(TestQtyProperty); }
            set { SetProperty(TestQtyProperty, value); }
        }
        [Label("样本数")]
        public static readonly Property<int> SampleQtyProperty = P<MsaConstD2>.Register(e => e.SampleQty);
        public int SampleQty
        {
            get { return GetProperty(SampleQtyProperty); }
            set { SetProperty(SampleQtyProperty, value); }
        }
        [Label("类型")]
        public static readonly Property<MsaConstD2Type> MsaConstD2TypeProperty = P<MsaConstD2>.Register(e => e.MsaConstD2Type);
        public MsaConstD2Type MsaConstD2Type
        {
            get { return GetProperty(MsaConstD2TypeProperty); }
            set { SetProperty(MsaConstD2TypeProperty, value); }
        }
        [Label("值")]
        public static readonly Property<double> ValueProperty = P<MsaConstD2>.Register(e => e.Value);
        public double Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        public static readonly IRefIdProperty MsaConstIdProperty = P<MsaConstD2>.RegisterRefId(e => e.MsaConstId, ReferenceType.Parent);
        public double MsaConstId
        {
            get { return (double)GetRefId(MsaConstIdProperty); }
            set { SetRefId(MsaConstIdProperty, value); }
        }
        public static readonly RefEntityProperty<MsaConst> MsaConstProperty = P<MsaConstD2>.RegisterRef(e => e.MsaConst, MsaConstIdProperty);
        public MsaConst MsaConst
        {
            get { return GetRefEntity(MsaConstProperty); }
            set { SetRefEntity(MsaConstProperty, value); }
        }
    }

    internal class MsaConstD2Config : EntityConfig<MsaConstD2>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_CONST_D2").MapAllProperties().EnablePhantoms();
        }
    }

    /// <summary>
    /// K1系数
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("K1系数")]
    public class MsaConstK1 : MasConstValueBase
    {
        [Label("测量次数")]
        public static readonly Property<int> TestQtyProperty = P<MsaConstK1>.Register(e => e.TestQty);
        public int TestQty
        {
            get { return GetProperty(TestQtyProperty); }
            set { SetProperty(TestQtyProperty, value); }
        }
        [Label("值")]
        public static readonly Property<double?> ValueProperty = P<MsaConstK1>.Register(e => e.Value);
        public double? Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        public static readonly IRefIdProperty MsaConstIdProperty = P<MsaConstK1>.RegisterRefId(e => e.MsaConstId, ReferenceType.Parent);
        public double MsaConstId
        {
            get { return (double)GetRefId(MsaConstIdProperty); }
            set { SetRefId(MsaConstIdProperty, value); }
        }
        public static readonly RefEntityProperty<MsaConst> MsaConstProperty = P<MsaConstK1>.RegisterRef(e => e.MsaConst, MsaConstIdProperty);
        public MsaConst MsaConst
        {
            get { return GetRefEntity(MsaConstProperty); }
            set { SetRefEntity(MsaConstProperty, value); }
        }
    }

    internal class MsaConstK1Config : EntityConfig<MsaConstK1>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_CONST_K1").MapAllProperties().EnablePhantoms();
        }
    }

    /// <summary>
    /// K2系数
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("K2系数")]
    public class MsaConstK2 : MasConstValueBase
    {
        [Label("评价人数")]
        public static readonly Property<int> EvaluateQtyProperty = P<MsaConstK2>.Register(e => e.EvaluateQty);
        public int EvaluateQty
        {
            get { return GetProperty(EvaluateQtyProperty); }
            set { SetProperty(EvaluateQtyProperty, value); }
        }
        [Label("值")]
        public static readonly Property<double?> ValueProperty = P<MsaConstK2>.Register(e => e.Value);
        public double? Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        public static readonly IRefIdProperty MsaConstIdProperty = P<MsaConstK2>.RegisterRefId(e => e.MsaConstId, ReferenceType.Parent);
        public double MsaConstId
        {
            get { return (double)GetRefId(MsaConstIdProperty); }
            set { SetRefId(MsaConstIdProperty, value); }
        }
        public static readonly RefEntityProperty<MsaConst> MsaConstProperty = P<MsaConstK2>.RegisterRef(e => e.MsaConst, MsaConstIdProperty);
        public MsaConst MsaConst
        {
            get { return GetRefEntity(MsaConstProperty); }
            set { SetRefEntity(MsaConstProperty, value); }
        }
    }

    internal class MsaConstK2Config : EntityConfig<MsaConstK2>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_CONST_K2").MapAllProperties().EnablePhantoms();
        }
    }

    /// <summary>
    /// K3系数
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("K3系数")]
    public class MsaConstK3 : MasConstValueBase
    {
        [Label("样本数")]
        public static readonly Property<int> SampleQtyProperty = P<MsaConstK3>.Register(e => e.SampleQty);
        public int SampleQty
        {
            get { return GetProperty(SampleQtyProperty); }
            set { SetProperty(SampleQtyProperty, value); }
        }
        [Label("值")]
        public static readonly Property<double?> ValueProperty = P<MsaConstK3>.Register(e => e.Value);
        public double? Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        public static readonly IRefIdProperty MsaConstIdProperty = P<MsaConstK3>.RegisterRefId(e => e.MsaConstId, ReferenceType.Parent);
        public double MsaConstId
        {
            get { return (double)GetRefId(MsaConstIdProperty); }
            set { SetRefId(MsaConstIdProperty, value); }
        }
        public static readonly RefEntityProperty<MsaConst> MsaConstProperty = P<MsaConstK3>.RegisterRef(e => e.MsaConst, MsaConstIdProperty);
        public MsaConst MsaConst
        {
            get { return GetRefEntity(MsaConstProperty); }
            set { SetRefEntity(MsaConstProperty, value); }
        }
    }

    internal class MsaConstK3Config : EntityConfig<MsaConstK3>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_CONST_K3").MapAllProperties().EnablePhantoms();
        }
    }
}
