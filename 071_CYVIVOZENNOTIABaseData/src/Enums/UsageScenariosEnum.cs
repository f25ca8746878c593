using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 使用情况
    /// </summary>
    [Serializable]
    public enum UsageScenariosEnum
    {
        /// <summary>
        /// A、按日期顺序跟着上纱
        /// </summary>
        [Label("A、按日期顺序跟着上纱")]
        A=0,

        /// <summary>
        /// B、一根夹一根，不够整幅宽时，有多少夹多少
        /// </summary>
        [Label("B、一根夹一根，不够整幅宽时，有多少夹多少")]
        B=1,

        /// <summary>
        /// C、一根夹一根，不够整幅宽时，产整卷切纱，将数量少的下掉不用
        /// </summary>
        [Label("C、一根夹一根，不够整幅宽时，产整卷切纱，将数量少的下掉不用")]
        C=2,
        
        /// <summary>
        /// D、按幅宽切纱上纱
        /// </summary>
        [Label("D、按幅宽切纱上纱")]
        D=3,

        /// <summary>
        /// E、整切（不与前一批次在一卷上用）
        /// </summary>
        [Label("E、整切（不与前一批次在一卷上用）")]
        E=4,

        /// <summary>
        /// F、报废
        /// </summary>
        [Label("F、报废")]
        F=5,

        /// <summary>
        /// G、暂不使用
        /// </summary>
        [Label("G、暂不使用")]
        G=6
    }
}
