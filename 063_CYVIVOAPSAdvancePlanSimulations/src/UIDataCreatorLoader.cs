/*
 * Runs the UIDataCreator given to the constructor through a fixed order of load calls, each
 * starting with LoadSettings, then LoadBaseData and LoadingFacility. LoadUIData adds the base pool
 * and version info and reports progress through events, LoadUIData_Web skips events and version
 * info, and GetSetting stops after facilities.
 */
namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// 模拟参数数据加载
    /// </summary>
    public class UIDataCreatorLoader
    {
        /// <summary>
        /// Set only by the constructor, with no null check, so a null creator fails at the first
        /// load call.
        /// </summary>
        private UIDataCreator UIDatacreator { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="datacCreator"></param>
        public UIDataCreatorLoader(UIDataCreator datacCreator)
        {
            this.UIDatacreator = datacCreator;
        }
        /// <summary>
        /// 加载数据过程状态
        /// </summary>
        /// <param name="loadingFlag"></param>
        public delegate void DataLoadingHandler(int loadingFlag);
        /// <summary>
        /// Raised with 0, 1, 2, 3, 4 and 7, each just before the matching step, so no 5 or 6
        /// arrives.
        /// </summary>
        public event DataLoadingHandler OnDataLoading;
        /// <summary>
        /// Raised once with 8 after version info loads, and not raised if an earlier load call
        /// throws.
        /// </summary>
        public event DataLoadingHandler OnDataLoadComplete;
        public void LoadUIData()
        {
            //开始
            OnDataLoading?.Invoke(0);
            OnDataLoading?.Invoke(1);
            this.UIDatacreator.LoadSettings();
            //模拟参数数据
            OnDataLoading?.Invoke(2);
            this.UIDatacreator.LoadBaseData();
            //功能单元数据
            OnDataLoading?.Invoke(3);
            this.UIDatacreator.LoadingFacility();
            //工作中心池
            OnDataLoading?.Invoke(4);
            this.UIDatacreator.LoadingBasePool();
            //版本信息 加载版本信息数据
            OnDataLoading?.Invoke(7);
            this.UIDatacreator.LoadVersionInfo(true);
            OnDataLoadComplete?.Invoke(8);          
        }

        /// <summary>
        /// Loads only the first three steps, leaving the base pool and version info unloaded.
        /// </summary>
        public void GetSetting()
        {
            this.UIDatacreator.LoadSettings();
            this.UIDatacreator.LoadBaseData();
            this.UIDatacreator.LoadingFacility();
        }

        /// <summary>
        /// Same order as LoadUIData up to the base pool, without progress events or version info.
        /// </summary>
        public void LoadUIData_Web()
        {
            this.UIDatacreator.LoadSettings();
            //模拟参数数据
            this.UIDatacreator.LoadBaseData();
            //功能单元数据
            this.UIDatacreator.LoadingFacility();           
            //工作中心池
            this.UIDatacreator.LoadingBasePool();
        }

    }
}
