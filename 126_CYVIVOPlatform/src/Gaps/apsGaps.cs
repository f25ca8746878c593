using System.Collections.Generic;
using System.Linq;

namespace System
{
    /// <summary>
    /// Gaps found by the APS parts (aps).
    /// </summary>
    public static class ApsGapsEnumerableExtension
    {
        /// <summary>
        /// 把集合的元素用分隔符连接成字符串（默认逗号）；集合为 null 时返回空串
        /// </summary>
        public static string ItemsToString<T>(this IEnumerable<T> source, string separator = ",")
        {
            if (source == null) return string.Empty;
            return string.Join(separator, source.Select(x => x?.ToString()));
        }
    }

    /// <summary>
    /// Gaps found by the APS parts (aps): dates.
    /// </summary>
    public static class ApsGapsDateTimeExtension
    {
        /// <summary>
        /// 所在周的第一天（周一为一周的开始），保留原日期的时间部分
        /// </summary>
        public static DateTime GetWeekFirstDay(this DateTime date)
        {
            var offset = ((int)date.DayOfWeek + 6) % 7;
            return date.AddDays(-offset);
        }

        /// <summary>
        /// 长格式文本：yyyy/MM/dd HH:mm:ss
        /// </summary>
        public static string ToLongFormat1(this DateTime date) => date.ToString("yyyy/MM/dd HH:mm:ss");

        /// <summary>
        /// 长格式文本：yyyy/MM/dd HH:mm:ss；没有值时为空串
        /// </summary>
        public static string ToLongFormat1(this DateTime? date) => date.HasValue ? date.Value.ToLongFormat1() : string.Empty;

        /// <summary>
        /// date &gt;= other；相差不超过 toleranceSeconds 秒时视为相等（排程中由小时数换算出的时间有细微误差）
        /// </summary>
        public static bool GreaterEqual(this DateTime date, DateTime other, int toleranceSeconds = 0)
            => date >= other || (other - date).TotalSeconds <= toleranceSeconds;

        /// <summary>
        /// date &lt;= other；相差不超过 toleranceSeconds 秒时视为相等
        /// </summary>
        public static bool LessEqual(this DateTime date, DateTime other, int toleranceSeconds = 0)
            => date <= other || (date - other).TotalSeconds <= toleranceSeconds;

        /// <summary>
        /// date &gt; other；相差不超过 toleranceSeconds 秒时视为相等（不大于）
        /// </summary>
        public static bool Greater(this DateTime date, DateTime other, int toleranceSeconds = 0)
            => (date - other).TotalSeconds > toleranceSeconds;

        /// <summary>
        /// date &lt; other；相差不超过 toleranceSeconds 秒时视为相等（不小于）
        /// </summary>
        public static bool Less(this DateTime date, DateTime other, int toleranceSeconds = 0)
            => (other - date).TotalSeconds > toleranceSeconds;
    }
}

namespace CYVIVO.Services
{
    /// <summary>
    /// 服务定位的静态入口：Service.Resolve&lt;T&gt;() 等同于 AppRuntime.Service.Resolve&lt;T&gt;()，
    /// 供不继承 DomainController 的类使用。
    /// </summary>
    public static class Service
    {
        /// <summary>
        /// 解析已注册的服务
        /// </summary>
        public static T Resolve<T>() => CYVIVO.AppRuntime.Service.Resolve<T>();
    }
}

namespace CYVIVO.DataPortal
{
    /// <summary>
    /// 应用服务器主机信息：客户端以服务器时间为准
    /// </summary>
    public class HostController : CYVIVO.DomainController
    {
        /// <summary>
        /// 服务器当前时间（服务器本地时间）
        /// </summary>
        public virtual System.DateTime GetHostTime()
        {
            return System.DateTime.Now;
        }
    }
}

namespace CYVIVO.Memento
{
    /// <summary>
    /// 可撤销/重做的命令（备忘录模式）
    /// </summary>
    public interface IExcutable
    {
        /// <summary>
        /// 命令标题
        /// </summary>
        string Caption { get; set; }

        /// <summary>
        /// 重做
        /// </summary>
        void Redo();

        /// <summary>
        /// 撤销
        /// </summary>
        void Undo();
    }
}

namespace CYVIVO.ObjectModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 可通知属性变更的视图模型基类：属性值存放在按属性名索引的字典中，
    /// SetProperty 在值改变时引发 PropertyChanged。
    /// </summary>
    [Serializable]
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// 属性值已改变
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 读取属性值；未设置过时为类型默认值
        /// </summary>
        protected T GetProperty<T>([CallerMemberName] string propertyName = null)
        {
            if (propertyName != null && _values.TryGetValue(propertyName, out var value) && value is T typed)
            {
                return typed;
            }
            return default(T);
        }

        /// <summary>
        /// 设置属性值；值改变时引发 PropertyChanged
        /// </summary>
        protected void SetProperty<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (propertyName == null) return;
            if (_values.TryGetValue(propertyName, out var old) && EqualityComparer<T>.Default.Equals(old is T o ? o : default(T), value))
            {
                return;
            }
            _values[propertyName] = value;
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// 引发 PropertyChanged
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
