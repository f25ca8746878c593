/*
 * Supplies the bound values for the announcement panel: the greeting, group, factory, announcement
 * text, host time and company picture path. Init reads AnnounceConfig and the host time and fills
 * these values. OnLoad then queues the announcements, highest Id first, and starts two dispatcher
 * timers. The greeting timer fires every 30 seconds and rebuilds the greeting. The announcement
 * timer fires every AnnouncementTime seconds and moves on to the next queued item. On each tick,
 * OnClosed stops both timers once the workbench has no "Portals" view, but that tick still
 * finishes its update. Init must run before OnLoad, because OnLoad uses the interval that Init
 * reads.
 */
using CYVIVO.Common.Configs;
using CYVIVO.DataPortal;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using CYVIVO.Common.Portals;
using CYVIVO.Common.Announcements;

namespace CYVIVO.Wpf.Common.Portals.Model
{
    internal class AnnouncementModel : ObservableObject
    {
        public void Init()
        {
            var config = ConfigService.GetConfig(new AnnounceConfig());
            this.DateTime = AppRuntime.Service.Resolve<HostController>().GetHostTime();
            this.Greetings = "{0}，{1}！".FormatArgs(GetPeriodTime(), GetUserName());
            this.Group = config.Group;
            this.Factory = config.Company;
            _showTimes = config.AnnouncementTime;
            this.Announcement = "祝大家工作顺利！接上级部门通知，为加强我厂人员办公.........";
            // The configured file wins only if it exists. Otherwise a pack URI to the image
            // embedded in this assembly is used.
            CompanyPicture = GetConfigFilePath("client.companyPicture", @"/CYVIVO.Wpf.Common;component/Portals/Images/CompanyPicture.jpg");
        }

        /// <summary>
        /// 获取配置文件中的路径
        /// </summary>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private string GetConfigFilePath(string key, string defaultValue)
        {
            //获取配置中的路径
            var companyPicture = AppRuntime.Config.Get(key) ?? "";
            // Leading slashes are removed because Path.Combine returns a rooted second argument
            // unchanged, for example "/Images/a.jpg" becomes "Images/a.jpg" under the base
            // directory. A missing key gives "", which resolves to the base directory itself, so
            // File.Exists is false and the default is returned.
            companyPicture = companyPicture.TrimStart(new char[] { '\\', '/' });
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, companyPicture);
            if (File.Exists(path))
            {
                return path;
            }
            return defaultValue;
        }

        private void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            _count++;
            if (ClientRuntime.Workbench.GetViewContent("Portals") == null)
            {
                // Both timers are stopped, but the rest of this tick still runs once.
                this.OnClosed();
            }
            this.Greetings = "{0}，{1}！".FormatArgs(GetPeriodTime(), GetUserName());
        }

        private void _announcement_Tick(object sender, EventArgs e)
        {
            if (ClientRuntime.Workbench.GetViewContent("Portals") == null)
            {
                this.OnClosed();
            }
            // With no announcements the fixed "no announcement" text is shown on every tick.
            if (_announcementQueue.Count == 0)
            {
                this.Announcement = "无公告信息";
            }
            else
            {
                // Taking the head and putting it back at the tail rotates the queue. Example: Ids
                // [3,2,1] show 3, and the queue becomes [2,1,3].
                var announcement = _announcementQueue.Dequeue();
                this.Announcement = announcement.Content;
                _announcementQueue.Enqueue(announcement);
            }
        }

        public void OnLoad()
        {
            // The queue is cleared first so that loading again does not duplicate announcements.
            _announcementQueue.Clear();
            // Until the first announcement tick, the placeholder text set in Init stays on screen.
            AppRuntime.Service.Resolve<AnnouncementController>().GetList().OrderByDescending(p=>p.Id).ForEach(p => _announcementQueue.Enqueue(p));
            _dispatcherTimer.Tick += _dispatcherTimer_Tick;
            // TimeSpan(days, hours, minutes, seconds) with _seconds at 30 gives a 30-second
            // interval.
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, _seconds);
            _dispatcherTimer.Start();
            _announcementTimer.Tick += _announcement_Tick;
            // _showTimes comes from AnnounceConfig in Init, and before Init it is 0.
            _announcementTimer.Interval = new TimeSpan(0, 0, 0, _showTimes);
            _announcementTimer.Start();
        }

        public void OnClosed()
        {
            // Exceptions from stopping or unsubscribing are discarded, because this can run from
            // inside a tick handler.
            try
            {
                _dispatcherTimer.Stop();
                _dispatcherTimer.Tick -= _dispatcherTimer_Tick;
                _announcementTimer.Stop();
                _announcementTimer.Tick -= _announcement_Tick;
            }
            catch (Exception)
            {
            }
        }

        public string Greetings
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public string Group
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public string Factory
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public string Announcement
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        public DateTime DateTime
        {
            get { return GetProperty<DateTime>(); }
            set { SetProperty(value); }
        }

        public string CompanyPicture
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        private string GetUserName()
        {
            string userName = string.Empty;
            // Names are cached per identity id, so Identity.Name is read at most once for each
            // user.
            if (!userDic.TryGetValue(AppRuntime.IdentityId, out userName))
            {
                userName = AppRuntime.Identity.Name;
                userDic.Add(AppRuntime.IdentityId, userName);
            }
            // Only the text before the first '[' is kept, for example "Admin[01]" gives "Admin". A
            // name without '[' is returned whole.
            return userName.Split(new char[] { '[' })[0];
        }

        private string GetPeriodTime()
        {
            var periodTime = "早上好";//5：00-11：00
            // Each branch includes its lower bound and excludes its upper one. TimeOfDay is always
            // from 0 to under 24 h, so one branch always matches. Example: 12:30 is 45000 s, which
            // falls in [39600, 46800) and gives the noon greeting.
            if (DateTime.TimeOfDay.TotalSeconds>=0 && DateTime.TimeOfDay.TotalSeconds<5 * 3600)
            {
                periodTime = "凌晨好";
            }
            else if(DateTime.TimeOfDay.TotalSeconds >= 5*3600&&DateTime.TimeOfDay.TotalSeconds<11*3600)
            {
                periodTime = "早上好";
            }
            else if(DateTime.TimeOfDay.TotalSeconds >= 11 * 3600 && DateTime.TimeOfDay.TotalSeconds < 13 * 3600)
            {
                periodTime = "中午好";
            }
            else if (DateTime.TimeOfDay.TotalSeconds >= 13 * 3600 && DateTime.TimeOfDay.TotalSeconds < 17 * 3600)
            {
                periodTime = "下午好";
            }
            else if (DateTime.TimeOfDay.TotalSeconds >= 17 * 3600 && DateTime.TimeOfDay.TotalSeconds < 19 * 3600)
            {
                periodTime = "傍晚好";
            }
            else if(DateTime.TimeOfDay.TotalSeconds>=19*3600)
            {
                periodTime = "晚上好";
            }
            return periodTime.L10N();
        }

        /// <summary>
        /// Drives the greeting refresh.
        /// </summary>
        private DispatcherTimer _dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Drives the announcement rotation.
        /// </summary>
        private DispatcherTimer _announcementTimer = new DispatcherTimer();
        private Queue<Announcement> _announcementQueue = new Queue<Announcement>();
        /// <summary>
        /// Fixed period of the greeting timer, in seconds.
        /// </summary>
        private int _seconds = 30;
        private int _showTimes;
        private int _count;
        /// <summary>
        /// Keyed by AppRuntime.IdentityId.
        /// </summary>
        private Dictionary<double, string> userDic = new Dictionary<double, string>();
    }
}
