/*
 * Maps an event time to an alert level of 0, 1 or 2 for a WPF binding. It adds two hour thresholds
 * from the binding parameter to the event time and compares the results with the local clock
 * shifted by a static offset toward database time. All instances share that offset, which a
 * network-available handler refreshes; the handler is attached on the first conversion.
 */
using System;
using System.Windows;
using System.Windows.Data;
using ILog = CYVIVO.Logging.ILog;
using LogManager = CYVIVO.Logging.LogManager;

namespace CYVIVO.Wpf.QMS.Common.Converters
{
    ///<summary>
    ///等待检查状态转换箭头颜色显示转换器
    ///<summary>
    public class WaitInspAlertcolorConverter : IValueConverter
    {
        /// <summary>
        /// Database time minus local time; it stays zero until the first network-available event,
        /// so earlier conversions use local time only.
        /// </summary>
        private static TimeSpan dbTimeOffset;
        private static bool networkHandlerAttached;
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Must be a double array with at least two entries, both in hours; a value at or below
            // zero turns that threshold off.
            var tparameter = parameter as double[];
            var eventDate = (DateTime)value;
            var okDateTime = DateTime.Now + dbTimeOffset;
            //以前阻塞调用获取数据库时间，入库后电脑时间小于数据库时间的话，下面小于入库后数据库时间判断失效，弹窗本应该变化而没变化，改为监控网络异步
            var logger = LogManager.Logger;
            var networkChange = AppRuntime.Service.Resolve<CYVIVO.Wpf.Services.INetworkChangeMonitor>();
            // The handler is attached once and runs on a later network event; it updates the
            // offset between database time and local time used for later conversions.
            if (!networkHandlerAttached)
            {
                // Set before subscribing so that later conversions do not attach another handler.
                networkHandlerAttached = true;
                networkChange.NetworkAvailableEvent += delegate(object sender, System.EventArgs e) {
                    logger.Debug("module NetworkAvailableEvent"); 
                    dbTimeOffset = Domain.RepositoryFactory.Find<CYVIVO.QMS.SamplingPlans.SamplingStep>().GetDbTime() - DateTime.Now;
                };
            }
            if (tparameter[0] <= 0 && tparameter[1] > 0 && okDateTime >= eventDate.AddHours(tparameter[1]))
            {
                return 1;
            }
            else if (tparameter[0] > 0 && tparameter[1] <= 0 && okDateTime >= eventDate.AddHours(tparameter[0]))
            {
                return 1;
            }
            else if (tparameter[0] > 0 && tparameter[1] > 0 && tparameter[0] > tparameter[1])
            {
                // Example: thresholds {4, 2} and an event at 10:00 give 1 from 12:00 and 2 from
                // 14:00.
                if (okDateTime >= eventDate.AddHours(tparameter[0]))
                {
                    return 2;
                }
                else if (okDateTime >= eventDate.AddHours(tparameter[1]) && okDateTime < eventDate.AddHours(tparameter[0]))
                {
                    return 1;
                }
            }
            else if (tparameter[0] > 0 && tparameter[1] > 0 && tparameter[0] <= tparameter[1] && okDateTime >= eventDate.AddHours(tparameter[1]))
            {
                return 1;
            }
            return 0;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only.
            throw new NotImplementedException();
        }
    }
}
