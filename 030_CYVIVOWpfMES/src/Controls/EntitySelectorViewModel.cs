using System;
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Wpf.MES.Controls
{
    /// <summary>
    /// 选择框的模型：按页查询实体（无分页查询时查询全部），显示列为 DisplayMembers
    /// </summary>
    public abstract class EntitySelectorViewModel<T> : INotifyPropertyChanged where T : Entity
    {
        private readonly Func<EntityList<T>> _actionAll;
        private readonly Func<PagingInfo, EntityList<T>> _actionPage;
        private EntityList<T> _dataEntityList;

        protected EntitySelectorViewModel(bool isShowLabel, Func<EntityList<T>> actionAll, Func<PagingInfo, EntityList<T>> actionPage, IManagedProperty[] displayMembers)
        {
            IsShowLabel = isShowLabel;
            DisplayMembers = displayMembers ?? new IManagedProperty[0];
            _actionAll = actionAll;
            _actionPage = actionPage;
            Query();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>是否显示列标题</summary>
        public bool IsShowLabel { get; }

        /// <summary>显示的列</summary>
        public IManagedProperty[] DisplayMembers { get; }

        /// <summary>分页</summary>
        public PagingInfo PagingInfo { get; } = new PagingInfo();

        /// <summary>当前页的数据</summary>
        public EntityList<T> DataEntityList
        {
            get { return _dataEntityList; }
            private set { _dataEntityList = value; OnPropertyChanged(nameof(DataEntityList)); }
        }

        /// <summary>查询当前页</summary>
        public void Query()
        {
            DataEntityList = _actionPage != null ? _actionPage(PagingInfo) : _actionAll?.Invoke();
        }

        /// <summary>翻到第 pageNumber 页并查询</summary>
        public void GoToPage(int pageNumber)
        {
            PagingInfo.PageNumber = Math.Max(1, pageNumber);
            Query();
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// 单选：SelDataEntity 为选中的实体
    /// </summary>
    public class DataEntitySelectorViewModel<T> : EntitySelectorViewModel<T> where T : DataEntity
    {
        public DataEntitySelectorViewModel(T currentEntity, bool isShowLabel, Func<EntityList<T>> actionAll, Func<PagingInfo, EntityList<T>> actionPage, CYVIVO.Wpf.MES.ProductionNotes.KeyWordData keyWordData, IManagedProperty[] displayMembers)
            : base(isShowLabel, actionAll, actionPage, displayMembers)
        {
            SelDataEntity = currentEntity;
            KeyWordData = keyWordData ?? new CYVIVO.Wpf.MES.ProductionNotes.KeyWordData();
        }

        protected DataEntitySelectorViewModel(bool isShowLabel, Func<PagingInfo, EntityList<T>> actionPage, IManagedProperty[] displayMembers)
            : base(isShowLabel, null, actionPage, displayMembers)
        {
        }

        /// <summary>查询关键字（查询委托读它）</summary>
        public CYVIVO.Wpf.MES.ProductionNotes.KeyWordData KeyWordData { get; }

        /// <summary>选中的实体</summary>
        public T SelDataEntity { get; set; }

        public T GetSelDataEntity()
        {
            return SelDataEntity;
        }

        /// <summary>按关键字重新查询第一页</summary>
        public void Search(string keyWord)
        {
            if (KeyWordData != null) KeyWordData.KeyWord = keyWord;
            GoToPage(1);
        }
    }

    /// <summary>
    /// 列表单选（没有当前值）
    /// </summary>
    public class DataEntitySelectorListViewModel<T> : DataEntitySelectorViewModel<T> where T : DataEntity
    {
        public DataEntitySelectorListViewModel(bool isShowLabel, Func<PagingInfo, EntityList<T>> actionPage, IManagedProperty[] displayMembers)
            : base(isShowLabel, actionPage, displayMembers)
        {
        }
    }

    /// <summary>
    /// 多选：SelDataEntityList 为选中的实体（从当前的选中开始），CombMember 为选中项汇总显示的属性
    /// </summary>
    public class DataEntityMultipleSelectorViewModel<T> : EntitySelectorViewModel<T> where T : Entity
    {
        public DataEntityMultipleSelectorViewModel(List<T> currentEntitys, bool isShowLabel, bool isShowCombValue, Func<PagingInfo, EntityList<T>> actionPage, IManagedProperty combMember, object windowControl, IManagedProperty[] displayMembers)
            : base(isShowLabel, null, actionPage, displayMembers)
        {
            SelDataEntityList = currentEntitys == null ? new List<T>() : new List<T>(currentEntitys);
            IsShowCombValue = isShowCombValue;
            CombMember = combMember;
            WindowControl = windowControl;
        }

        public bool IsShowCombValue { get; }
        public IManagedProperty CombMember { get; }
        public object WindowControl { get; }

        /// <summary>选中的实体</summary>
        public List<T> SelDataEntityList { get; set; }

        /// <summary>选中项的汇总显示（CombMember 的值，逗号分隔）</summary>
        public string CombValue
        {
            get { return CombMember == null ? null : string.Join(",", SelDataEntityList.ConvertAll(e => Convert.ToString(e.GetProperty(CombMember)))); }
        }

        /// <summary>勾选或取消一项</summary>
        public virtual void Toggle(T entity)
        {
            if (!SelDataEntityList.Remove(entity)) SelDataEntityList.Add(entity);
            OnPropertyChanged(nameof(CombValue));
        }
    }

    /// <summary>
    /// 视图模型的多选：视图模型没有 Id，以 KeyMembers 的值认定同一项
    /// </summary>
    public class VmMultipleSelectorViewModel<T> : DataEntityMultipleSelectorViewModel<T> where T : ViewModel
    {
        public VmMultipleSelectorViewModel(List<T> currentEntitys, bool isShowLabel, bool isShowCombValue, Func<PagingInfo, EntityList<T>> actionPage, IManagedProperty combMember, object windowControl, IManagedProperty[] keyMembers, IManagedProperty[] displayMembers)
            : base(currentEntitys, isShowLabel, isShowCombValue, actionPage, combMember, windowControl, displayMembers)
        {
            KeyMembers = keyMembers ?? new IManagedProperty[0];
        }

        public IManagedProperty[] KeyMembers { get; }

        public override void Toggle(T entity)
        {
            var same = SelDataEntityList.Find(e => Array.TrueForAll(KeyMembers, k => Equals(e.GetProperty(k), entity.GetProperty(k))));
            if (same != null) SelDataEntityList.Remove(same); else SelDataEntityList.Add(entity);
            OnPropertyChanged(nameof(CombValue));
        }
    }
}
