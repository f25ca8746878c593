/*
 * Describes a cost center with a required, non-duplicate code and a required name. It also carries
 * company, type text, a description, a validity window and a State. The controller reads centers
 * back by code, name or id. Its keyword searches return only centers whose State passes their
 * filter.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.ZENNOTIA.BaseData.CostCenters
{
    /// <summary>
    /// Entity : CostCenter
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("成本中心")]
    [DisplayMember("Name")]
    public class CostCenter : DataEntity
    {
        public CostCenter()
        {

        }

        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<CostCenter>.Register(e => e.Code);

        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<CostCenter>.Register(e => e.Name);

        /// <summary>
        /// Company, CCtC, Describe and the two validity times have no Required attribute, unlike
        /// Code and Name.
        /// </summary>
        [Label("公司")]
        public static readonly Property<string> CompanyProperty = P<CostCenter>.Register(p => p.Company);

        [Label("CCtC(类型)")]
        public static readonly Property<string> CCtCProperty = P<CostCenter>.Register(p => p.CCtC);

        [Label("描述")]
        public static readonly Property<string> DescribeProperty = P<CostCenter>.Register(e => e.Describe);

        /// <summary>
        /// The validity window is two plain DateTime values. Nothing in the config checks that
        /// StartTime precedes EndTime, unlike the date range record.
        /// </summary>
        [Label("有效开始时间")]
        public static readonly Property<DateTime> StartTimeProperty = P<CostCenter>.Register(p => p.StartTime);

        [Label("有效结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<CostCenter>.Register(p => p.EndTime);

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<Domain.State> StateProperty = P<CostCenter>.Register(e => e.State);


        /// <summary>
        /// The key the controller uses for exact and list lookups; it is also matched by keyword in
        /// the paged searches.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Has no NotDuplicate attribute, so a lookup by name returns whichever matching center the
        /// query yields first.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        public string Company
        {
            get { return GetProperty(CompanyProperty); }
            set { SetProperty(CompanyProperty, value); }
        }

        public string CCtC
        {
            get { return GetProperty(CCtCProperty); }
            set { SetProperty(CCtCProperty, value); }
        }

        public string Describe
        {
            get { return GetProperty(DescribeProperty); }
            set { SetProperty(DescribeProperty, value); }
        }

        public DateTime StartTime
        {
            get { return GetProperty(StartTimeProperty); }
            set { SetProperty(StartTimeProperty, value); }
        }

        public DateTime EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            // The paged keyword searches filter on this value. A center in another state is left
            // out of them but is still found by code, name or id.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
    }
}
