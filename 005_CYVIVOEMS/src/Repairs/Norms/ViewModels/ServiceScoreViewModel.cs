/*
 * Holds the service score for one repair request: how the repair was confirmed, the response time
 * against a system score, the response and follow-up scores entered by the user, and their total.
 * Attributes limit the two entered scores to the range 0 to 10. Two string properties only show
 * the 10-point maximum as a label. Nothing in this class computes the total or the system response
 * score.
 */
using CYVIVO.Common;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Repairs.Manages;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.EMS.Repairs.Norms.ViewModels
{
    /// <summary>
    /// 服务评分单
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ServiceScoreViewModel : ViewModel
    {
        /// <summary>
        /// 故障维修申请单Id
        /// </summary>
        [Label("维修申请单Id")]
        public static readonly Property<double> RepairIdProperty = P<ServiceScoreViewModel>.Register(e => e.RepairId);
        /// <summary>
        /// The repair is referenced only by this numeric id, not by a reference property, so the
        /// request entity is not loaded with the model.
        /// </summary>
        public double RepairId
        {
            get { return this.GetProperty(RepairIdProperty); }
            set { this.SetProperty(RepairIdProperty, value); }
        }

       
        /// <summary>
        /// 维修结果
        /// </summary>
        [Label("维修结果")]
        public static readonly Property<ConfirmResult> ResultTypeProperty = P<ServiceScoreViewModel>.Register(e => e.ResultType);
        public ConfirmResult ResultType
        {
            get { return this.GetProperty(ResultTypeProperty); }
            set { this.SetProperty(ResultTypeProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(1000)]
        public static readonly Property<string> RemarkProperty = P<ServiceScoreViewModel>.Register(e => e.Remark);
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 响应时间（分）
        /// </summary>
        [Label("响应时长(分)")]
        public static readonly Property<int> ResponseMinutesProperty = P<ServiceScoreViewModel>.Register(e => e.ResponseMinutes);
        /// <summary>
        /// Stored as whole minutes in an int, so fractions of a minute cannot be carried here.
        /// </summary>
        public int ResponseMinutes
        {
            get { return this.GetProperty(ResponseMinutesProperty); }
            set { this.SetProperty(ResponseMinutesProperty, value); }
        }

        /// <summary>
        /// 服务响应标准得分
        /// </summary>
        [Label("系统响应得分")]
        public static readonly Property<int> StandardResponseScoreProperty = P<ServiceScoreViewModel>.Register(e => e.StandardResponseScore);
        /// <summary>
        /// This is an int while the entered scores are decimals, so a system score of 7 can sit
        /// beside a hand-entered 7.5.
        /// </summary>
        public int StandardResponseScore
        {
            get { return this.GetProperty(StandardResponseScoreProperty); }
            set { this.SetProperty(StandardResponseScoreProperty, value); }
        }

        /// <summary>
        /// 服务响应得分
        /// </summary>
        [Label("响应得分")]
        [Required]
        [MinValue(0)]
        [MaxValue(10)]
        public static readonly Property<decimal> ServiceResponseScoreProperty = P<ServiceScoreViewModel>.Register(e => e.ServiceResponseScore);
        /// <summary>
        /// Required and bounded by 0 and 10, so a value such as 10.5 or -1 fails validation.
        /// </summary>
        public decimal ServiceResponseScore
        {
            get { return this.GetProperty(ServiceResponseScoreProperty); }
            set { this.SetProperty(ServiceResponseScoreProperty, value); }
        }

        /// <summary>
        /// 事后跟进得分
        /// </summary>
        [Label("事后跟进得分")]
        [MinValue(0)]
        [MaxValue(10)]
        public static readonly Property<decimal> ServiceFollowScoreProperty = P<ServiceScoreViewModel>.Register(e => e.ServiceFollowScore);
        /// <summary>
        /// Has the same 0 to 10 bounds but no Required attribute, so it may be left at its default
        /// of 0.
        /// </summary>
        public decimal ServiceFollowScore
        {
            get { return this.GetProperty(ServiceFollowScoreProperty); }
            set { this.SetProperty(ServiceFollowScoreProperty, value); }
        }

        /// <summary>
        /// 服务总计得分
        /// </summary>
        [Label("服务得分")]
        public static readonly Property<decimal> ServicerTotalScoreProperty = P<ServiceScoreViewModel>.Register(e => e.ServicerTotalScore);
        /// <summary>
        /// Carries no bounds of its own, so this model does not limit the total to the sum of the
        /// two bounded scores.
        /// </summary>
        public decimal ServicerTotalScore
        {
            get { return this.GetProperty(ServicerTotalScoreProperty); }
            set { this.SetProperty(ServicerTotalScoreProperty, value); }
        }
        /// <summary>
        /// 最高为10分
        /// </summary>

        [Label("最高为10分")]
        public static readonly Property<string> MaxScoreLabelProperty = P<ServiceScoreViewModel>.Register(e => e.MaxScoreLabel);
        /// <summary>
        /// These two string properties carry no value rule. Their label text states the 10-point
        /// maximum, matching the upper bound on the two entered scores.
        /// </summary>
        public string MaxScoreLabel
        {
            get { return this.GetProperty(MaxScoreLabelProperty); }
            set { this.SetProperty(MaxScoreLabelProperty, value); }
        }
        /// <summary>
        /// 最高为10分
        /// </summary>
        [Label("最高为10分")]
        public static readonly Property<string> MaxScoreLabel2Property = P<ServiceScoreViewModel>.Register(e => e.MaxScoreLabel2);
        public string MaxScoreLabel2
        {
            get { return this.GetProperty(MaxScoreLabel2Property); }
            set { this.SetProperty(MaxScoreLabel2Property, value); }
        }

    }
}
