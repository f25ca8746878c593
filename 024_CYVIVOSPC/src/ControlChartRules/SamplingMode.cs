/*
 * Lists the sampling modes, tagged by Category into the ContinuousType, AttributeType, NgPerType
 * and NgNumType families. The numbers do not follow declaration order: AllData is 6 though it is
 * listed fourth, and OneData is 5.
 */
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    public enum SamplingMode
    {
        #region 计量型抽样方式
        /// <summary>
        /// 在区间内随机抽样
        /// </summary>        
        [Category("ContinuousType")]
        [Label("在区间内随机抽样")]
        RandomSampling = 0,
        /// <summary>
        /// Unknow is an alias of RandomSampling: both are 0, the default value, and the two cannot
        /// be told apart at run time.
        /// </summary>
        Unknow = RandomSampling,


        /// <summary>
        /// 取区间内开始数据
        /// </summary>        
        [Category("ContinuousType")]
        [Label("取区间内开始数据")]
        GetInitialData = 1,

        /// <summary>
        /// 取区间内结束数据
        /// </summary>        
        [Category("ContinuousType")]
        [Label("取区间内结束数据")]
        GetFinalData = 2,

        /// <summary>
        /// 全部数据
        /// </summary>        
        [Category("ContinuousType")]
        [Label("全部数据")]
        AllData = 6,
        #endregion

        #region 计数型抽样方式
        /// <summary>
        /// 每笔一组
        /// </summary>      
        [Category("AttributeType")]
        [Label("每笔一组")]
        OneDataOneGroup = 3,
        #endregion

        #region NG数(%)型抽样方式
        /// <summary>
        /// 自定义
        /// </summary>
        [Category("NgPerType")]
        [Label("自定义")]
        Custom = 4,
        #endregion

        #region NG数(个)型抽样方式
        /// <summary>
        /// 按个随机取样
        /// </summary>
        [Category("NgNumType")]
        [Label("按个随机取样")]
        OneData = 5,
        #endregion
    }
}
