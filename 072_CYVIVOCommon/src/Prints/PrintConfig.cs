/*
 * Describes one printer connection record: its name, IP, request address, printer name, program
 * path, manual state and print type, plus failure counters and connection timestamps. It is a
 * root, criteria-queryable entity displayed by its printer name, and its State property serves
 * IStateEntity. Every value is a managed property accessed through GetProperty and SetProperty.
 * The constructor seeds a new record as an active, default-type printer that has never connected,
 * and PrintConfigConfig supplies the table mapping and column lengths.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Prints
{
    /// <summary>
    /// 打印配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("打印配置")]
    [DisplayMember(nameof(PrintName))]
    public class PrintConfig : DataEntity ,IStateEntity
    {
        #region common

        /// <summary>
        /// initial default entity
        /// </summary>
        public PrintConfig()
        {
            // A new record starts as the default print type and Active, so it is usable without
            // the caller setting either.
            Type = PrintType.Default;
            State = State.Active;
            // No connection has been attempted yet, so the success flag is false and both outcome
            // timestamps are null rather than a placeholder date; readers must handle null before
            // the first attempt.
            LastSucceed = false;
            // The chained assignment sets LastFailureDate to null first and then gives
            // LastSucceedDate that same null value.
            LastSucceedDate = LastFailureDate = null;
        } 
        #endregion

        #region Name

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<PrintConfig>.Register(e => e.Name);

        /// <summary>
        /// Name is optional, unlike Ip, Address and PrintName, and no length limit is declared for
        /// it here.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        #endregion

        #region PrintIp

        /// <summary>
        /// PrintIp
        /// </summary>
        [Label("Ip")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> IpProperty = P<PrintConfig>.Register(e => e.Ip);

        /// <summary>
        /// Required and capped at 80 characters, but stored as free text, so nothing here checks
        /// that it is a well-formed IP address.
        /// </summary>
        public string Ip
        {
            get { return GetProperty(IpProperty); }
            set { SetProperty(IpProperty, value); }
        }
        #endregion

        #region RequestAddress

        /// <summary>
        /// RequestAddress
        /// </summary>
        [Label("请求地址")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> AddressProperty = P<PrintConfig>.Register(e => e.Address);

        public string Address
        {
            get { return GetProperty(AddressProperty); }
            set { SetProperty(AddressProperty, value); }
        }
        #endregion

        #region PrintName

        /// <summary>
        /// PrintName
        /// </summary>
        [Label("打印机名称")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> PrintNameProperty = P<PrintConfig>.Register(e => e.PrintName);

        /// <summary>
        /// PrintName is the display member, so it is the text shown wherever this record is listed
        /// or picked; it must be present and at most 80 characters.
        /// </summary>
        public string PrintName
        {
            get { return GetProperty(PrintNameProperty); }
            set { SetProperty(PrintNameProperty, value); }
        }
        #endregion

        #region ProgramPath

        /// <summary>
        /// ProgramPath
        /// </summary>
        [Label("程序路径")]
        [MaxLength(240)]
        public static readonly Property<string> ProgramPathProperty = P<PrintConfig>.Register(e => e.ProgramPath);

        /// <summary>
        /// Optional and up to 240 characters; PrintConfigConfig gives its column the same length,
        /// so the validated limit and the stored width agree.
        /// </summary>
        public string ProgramPath
        {
            get { return GetProperty(ProgramPathProperty); }
            set { SetProperty(ProgramPathProperty, value); }
        }
        #endregion

        #region State

        /// <summary>
        /// 手工状态
        /// </summary>
        [Label("手工状态")]
        public static readonly Property<State> StateProperty = P<PrintConfig>.Register(e => e.State);

        /// <summary>
        /// The manually set state that this class exposes for IStateEntity; new records start
        /// Active.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }
        #endregion

        #region Type

        /// <summary>
        /// 打印类型
        /// </summary>
        [Label("打印类型")]
        public static readonly Property<PrintType> TypeProperty = P<PrintConfig>.Register(e => e.Type);

        public PrintType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }
        #endregion

        #region FailureAllCount

        /// <summary>
        /// 失败总次数
        /// </summary>
        [Label("失败总次数")]
        [MinValue(0)]
        public static readonly Property<int> FailureAllCountProperty = P<PrintConfig>.Register(e => e.FailureAllCount);

        /// <summary>
        /// FailureAllCount is the total failure tally and FailureCount the count from the last
        /// failure, per their labels; both are bounded below by zero by MinValue, and neither is
        /// changed anywhere in this class.
        /// </summary>
        public int FailureAllCount
        {
            get { return GetProperty(FailureAllCountProperty); }
            set { SetProperty(FailureAllCountProperty, value); }
        }
        #endregion

        #region FailureCount

        /// <summary>
        /// 上次失败次数
        /// </summary>
        [Label("上次失败次数")]
        [MinValue(0)]
        public static readonly Property<int> FailureCountProperty = P<PrintConfig>.Register(e => e.FailureCount);

        public int FailureCount
        {
            get { return GetProperty(FailureCountProperty); }
            set { SetProperty(FailureCountProperty, value); }
        }
        #endregion

        #region LastSucceed

        /// <summary>
        /// 上次成功连接
        /// </summary>
        [Label("上次成功连接")]
        public static readonly Property<bool> LastSucceedProperty = P<PrintConfig>.Register(e => e.LastSucceed);

        /// <summary>
        /// True only once a connection has been recorded as successful; the constructor sets it
        /// false, so a new record never reports a success it has not had.
        /// </summary>
        public bool LastSucceed
        {
            get { return GetProperty(LastSucceedProperty); }
            set { SetProperty(LastSucceedProperty, value); }
        }
        #endregion

        #region Remark

        ///<summary>
        ///备注
        ///</summary>
        [Label("备注")]        
        [MaxLength(240)]
        public static readonly Property<string> RemarkProperty = P<PrintConfig>.Register(e => e.Remark);
        /// <summary>
        /// A free-form note of up to 240 characters, matching the column length set in
        /// PrintConfigConfig.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion

        #region LastSucceedDate

        /// <summary>
        /// 上次成功时间
        /// </summary>
        [Label("上次成功时间")]
        public static readonly Property<DateTime?> LastSucceedDateProperty = P<PrintConfig>.Register(e => e.LastSucceedDate);
        /// <summary>
        /// Nullable, unlike the dates below, so "never succeeded" and "never failed" can be stored
        /// as null.
        /// </summary>
        public DateTime? LastSucceedDate
        {
            get { return GetProperty(LastSucceedDateProperty); }
            set { SetProperty(LastSucceedDateProperty, value); }
        }
        #endregion

        #region LastFailureDate

        /// <summary>
        /// 上次失败时间
        /// </summary>
        [Label("上次失败时间")]
        public static readonly Property<DateTime?> LastFailureDateProperty = P<PrintConfig>.Register(e => e.LastFailureDate);
        public DateTime? LastFailureDate
        {
            get { return GetProperty(LastFailureDateProperty); }
            set { SetProperty(LastFailureDateProperty, value); }
        }
        #endregion

        #region RegisterDate

        /// <summary>
        /// 注册时间
        /// </summary>
        [Label("注册时间")]
        public static readonly Property<DateTime> RegisterDateProperty = P<PrintConfig>.Register(e => e.RegisterDate);
        /// <summary>
        /// RegisterDate, ConnectionDate and LastTime are non-nullable and are not set by the
        /// constructor, so they hold whatever default the property store supplies until they are
        /// assigned.
        /// </summary>
        public DateTime RegisterDate
        {
            get { return GetProperty(RegisterDateProperty); }
            set { SetProperty(RegisterDateProperty, value); }
        }
        #endregion

        #region ConnectionDate

        /// <summary>
        /// 连接时间
        /// </summary>
        [Label("连接时间")]
        public static readonly Property<DateTime> ConnectionDateProperty = P<PrintConfig>.Register(e => e.ConnectionDate);
        public DateTime ConnectionDate
        {
            get { return GetProperty(ConnectionDateProperty); }
            set { SetProperty(ConnectionDateProperty, value); }
        }
        #endregion

        #region LastTime

        /// <summary>
        /// 最近接入时间
        /// </summary>
        [Label("最近接入时间")]
        public static readonly Property<DateTime> LastTimeProperty = P<PrintConfig>.Register(e => e.LastTime);
        public DateTime LastTime
        {
            get { return GetProperty(LastTimeProperty); }
            set { SetProperty(LastTimeProperty, value); }
        }
        #endregion

    }
}
