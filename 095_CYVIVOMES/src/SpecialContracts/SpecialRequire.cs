/*
 * Customer-specific requirement record: a customer name, the process it applies to as a
 * RequierProcessEnum value, and the requirement text. It is a root entity with CriteriaQuery
 * enabled. SpecialRequireConfig maps it to its own table and widens the requirement column to 2000
 * characters. It holds no reference to other entities, so the customer is identified only by the
 * name string.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;

namespace CYVIVO.MES.SpecialContracts
{
    [RootEntity]
    [Label(@"特殊客户要求")]
    [Serializable, CriteriaQuery(), ]
    public class SpecialRequire : DataEntity
    {
        #region 属性
        [Label(@"客户名称")]
        public static readonly Property<string> CustomerNameProperty =
            P<SpecialRequire>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
            set { this.SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label(@"工序")]
        public static readonly Property<RequierProcessEnum> ProcessCodeProperty =
            P<SpecialRequire>.Register(e => e.ProcessCode);
        /// <summary>
        /// Process is chosen from RequierProcessEnum, not entered as free text.
        /// </summary>
        public RequierProcessEnum ProcessCode
        {
            get { return this.GetProperty(ProcessCodeProperty); }
            set { this.SetProperty(ProcessCodeProperty, value); }
        }

        /// <summary>
        /// 特殊要求
        /// </summary>
        [Label(@"特殊要求")]
        public static readonly Property<string> SpeRequireProperty =
            P<SpecialRequire>.Register(e => e.SpeRequire);
        /// <summary>
        /// Column length is set to 2000 in SpecialRequireConfig.
        /// </summary>
        public string SpeRequire
        {
            get { return this.GetProperty(SpeRequireProperty); }
            set { this.SetProperty(SpeRequireProperty, value); }
        }
        #endregion
    }
}
