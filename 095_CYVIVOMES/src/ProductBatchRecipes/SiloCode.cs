using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductBatchRecipes
{
    /// <summary>
    /// 料仓编码
    /// </summary>
    public enum SiloCode
    {
        /// <summary>
        /// A
        /// </summary>
        [Label("A")]
        A = 0,

        /// <summary>
        /// B
        /// </summary>
        [Label("B")]
        B = 1,

        /// <summary>
        /// C
        /// </summary>
        [Label("C")]
        C = 2,

        /// <summary>
        /// D
        /// </summary>
        [Label("D")]
        D = 3,

        /// <summary>
        /// E
        /// </summary>
        [Label("E")]
        E = 4,

        /// <summary>
        /// F
        /// </summary>
        [Label("F")]
        F = 5,

        /// <summary>
        /// 1号料仓
        /// </summary>
        [Label("1号料仓")]
        Silo1 = 6,

        /// <summary>
        /// 2号料仓
        /// </summary>
        [Label("2号料仓")]
        Silo2 = 7,

        /// <summary>
        /// 3号料仓
        /// </summary>
        [Label("3号料仓")]
        Silo3 = 8,

        /// <summary>
        /// 4号料仓
        /// </summary>
        [Label("4号料仓")]
        Silo4 = 9,

        /// <summary>
        /// 7号料仓
        /// </summary>
        [Label("7号料仓")]
        Silo7 = 10,

        /// <summary>
        /// 8号料仓
        /// </summary>
        [Label("8号料仓")]
        Silo8 = 11,

        /// <summary>
        /// 1号料仓
        /// </summary>
        [Label("1号料仓")]
        _1号料仓 = 12,

        /// <summary>
        /// 2号料仓
        /// </summary>
        [Label("2号料仓")]
        _2号料仓 = 13,

        /// <summary>
        /// 3号料仓
        /// </summary>
        [Label("3号料仓")]
        _3号料仓 = 14,

        /// <summary>
        /// 4号料仓
        /// </summary>
        [Label("4号料仓")]
        _4号料仓 = 15,

        /// <summary>
        /// 7号料仓
        /// </summary>
        [Label("7号料仓")]
        _7号料仓 = 16,

        /// <summary>
        /// 8号料仓
        /// </summary>
        [Label("8号料仓")]
        _8号料仓 = 17,

        /// <summary>
        /// 料仓1
        /// </summary>
        [Label("料仓1")]
        SiloCode1 = 18,

        /// <summary>
        /// 料仓2
        /// </summary>
        [Label("料仓2")]
        SiloCode2 = 19,

        /// <summary>
        /// 料仓3
        /// </summary>
        [Label("料仓3")]
        SiloCode3 = 20,

        /// <summary>
        /// 料仓6
        /// </summary>
        [Label("料仓6")]
        SiloCode6 = 21,

        /// <summary>
        /// 箱罐
        /// </summary>
        [Label("箱罐")]
        BoxTank = 22,

        /// <summary>
        /// 熔混罐
        /// </summary>
        [Label("熔混罐")]
        MeltMixTank = 23,

        /// <summary>
        /// N001
        /// </summary>
        [Label("N001")]
        N001 = 24,
    }
}
