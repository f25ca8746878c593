/*
 * Holds the enums that configure alert rules: repeat suppression windows, threshold operators,
 * cancel conditions, push severity and receiver kind. Each member's Label gives its display text.
 */
namespace CYVIVO.Alert {
    using CYVIVO.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// 预警规则重复预警
    /// </summary>
    public enum AlerterRepeatEnum {
        /// <summary>
        /// NoRepeat is 0 and the next four members take 1 to 4 implicitly, so each hour member's
        /// value equals its hour count.
        /// </summary>
        [Label("不限制重复预警")]
        [Description("不限制重复预警")]
        NoRepeat,
        [Label("1小时内禁止重复预警")]
        [Description("1小时内禁止重复预警")]
        NoRepeatHour1,
        [Label("2小时内禁止重复预警")]
        [Description("2小时内禁止重复预警")]
        NoRepeatHour2,
        [Label("3小时内禁止重复预警")]
        [Description("3小时内禁止重复预警")]
        NoRepeatHour3,
        [Label("4小时内禁止重复预警")]
        [Description("4小时内禁止重复预警")]
        NoRepeatHour4,
        /// <summary>
        /// The explicit 8 and 24 keep that rule. Without them these members would become 5 and 6.
        /// </summary>
        [Label("8小时内禁止重复预警")]
        [Description("8小时内禁止重复预警")]
        NoRepeatHour8 = 8,
        [Label("24小时内禁止重复预警")]
        [Description("24小时内禁止重复预警")]
        NoRepeatHour24 = 24,
    }

    /// <summary>
    /// 阀值操作符
    /// </summary>
    public enum Operator {
        /// <summary>
        /// Less is labelled ≤, so it includes equality, while Greater is strict.
        /// </summary>
        [Label("≤")]
        Less,
        [Label("＞")]
        Greater,
        [Label("介于")]
        Between,
        [Label("＝")]
        Equal,
    }

    /// <summary>
    /// 取消预警类型：小于最小值，大于最大值
    /// </summary>
    public enum CancelType {
        [Label("小于最小值")]
        LessMin,
        [Label("大于最小值")]
        LargerMin,
        [Label("小于最大值")]
        LessMax,
        [Label("大于最大值")]
        LargerMax
    }

    /// <summary>
    /// 预警推送信息的级别
    /// </summary>
    public enum PusherSeverityLevel {
        /// <summary>
        /// Values rise from 0 for General to 3 for Grave.
        /// </summary>
        [Label("通用")]
        General,
        [Label("轻")]
        Gently,
        [Label("中")]
        Mild,
        [Label("高")]
        Grave,
    }

    /// <summary>
    /// 预警接收人类型
    /// </summary>
    public enum ReceiverType {
        /// <summary>
        /// 用户 and 用户组 below are aliases with the same values, 0 and 1, so either name parses to the
        /// same member as Single or Group.
        /// </summary>
        [Label("个人")]
        Single,
        [Label("组")]
        Group,
        /// <summary>同 Single</summary>
        用户 = Single,
        /// <summary>同 Group</summary>
        用户组 = Group,
    }
}
