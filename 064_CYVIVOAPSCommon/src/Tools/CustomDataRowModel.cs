/*
 * Base row model that stores per-column error texts for IDataErrorInfo binding and reports each
 * property change together with its previous value. GetColumnError, RowErrorMsg and
 * GetColumnErrorCount read propertyErrors, while SetColumnError only updates entries that already
 * exist. OnPropertyChanged snapshots the changed property by reflection and passes the new and
 * previous snapshots to OnValueChanged.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
namespace CYVIVO.APS.Common.Tools
{
    [Serializable]
    public class CustomDataRowModel : ObservableObject, IDataErrorInfo
    {
        #region 变量
        /// <summary>
        /// Maps column name to error text. An empty text means no error, so a column can stay
        /// registered while it is valid.
        /// </summary>
        protected Dictionary<string, string> propertyErrors;
        #endregion

        #region 属性
        public PersistenceStatus PersistenceStatus
        {
            get { return GetProperty<PersistenceStatus>("PersistenceStatus"); }
            set { SetProperty<PersistenceStatus>(value, "PersistenceStatus"); }
        }
        string IDataErrorInfo.this[string columnName] { get => GetColumnError(columnName); }
        string IDataErrorInfo.Error => RowErrorMsg;
        /// <summary>
        /// Joins only the non-empty texts. For example, A=required and B empty give required, and
        /// GetColumnErrorCount returns 1.
        /// </summary>
        public string RowErrorMsg { get => string.Join(";", propertyErrors.Values.Where(p => !string.IsNullOrEmpty(p))); }

        #endregion

        #region 构造
        /// <summary>
        /// 构造 
        /// </summary>
		protected CustomDataRowModel() : base()
        {
            propertyErrors = new Dictionary<string, string>();
        }
        #endregion

        #region 函数（以下）
        /// <summary>
        /// 获取单个列的错误
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <returns></returns>
        public string GetColumnError(string columnName)
        {
            if (propertyErrors.ContainsKey(columnName))
                return propertyErrors[columnName] ;
            return string.Empty;
        }
        /// <summary>
        /// 设置列的错误信息
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="error">错误信息</param>
        public void SetColumnError(string columnName, string error)
        {
            // Columns missing from the dictionary are ignored, so a subclass must add their
            // entries to propertyErrors first.
            if (propertyErrors.ContainsKey(columnName))
            {
                if (propertyErrors[columnName] != error)
                {
                    propertyErrors[columnName] = error;
                }
            }
        }
        /// <summary>
        /// 获取列错误数量
        /// </summary>
        /// <returns></returns>
        public int GetColumnErrorCount()
        {
            return propertyErrors.Count(x => !string.IsNullOrEmpty(x.Value));
        }
        public virtual void UpdateErrorData(string propertyName = null)
        {

        }

        /// <summary>
        /// 各属性上次的值，用于在属性改变时给出旧值
        /// </summary>
        [NonSerialized]
        private Dictionary<string, object> lastValues;

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (string.IsNullOrEmpty(propertyName)) return;
            var property = this.GetType().GetProperties().FirstOrDefault(p => p.Name == propertyName && p.GetIndexParameters().Length == 0 && p.CanRead);
            if (property == null) return;
            if (lastValues == null) lastValues = new Dictionary<string, object>();
            object oldValue;
            // The old value is the snapshot taken at this property's previous notification, or
            // null at its first one. lastValues is NonSerialized, so the first change after binary
            // deserialization also reports null. For example, setting Name to a and then b reports
            // (a, null), then (b, a).
            lastValues.TryGetValue(propertyName, out oldValue);
            var newValue = property.GetValue(this);
            lastValues[propertyName] = newValue;
            OnValueChanged(propertyName, newValue, oldValue);
        }

        /// <summary>
        /// 属性值改变后调用：属性名、新值、旧值
        /// </summary>
        protected virtual void OnValueChanged(string propertyName, object newValue, object oldValue)
        {
        }
        #endregion

       
    }
}
