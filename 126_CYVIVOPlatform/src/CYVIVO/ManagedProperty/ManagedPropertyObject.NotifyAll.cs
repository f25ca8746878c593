using System.ComponentModel;

namespace CYVIVO.ManagedProperty
{
    public abstract partial class ManagedPropertyObject
    {
        /// <summary>
        /// 通知所有属性已变更（INotifyPropertyChanged 的属性名为空），绑定它的界面全部刷新
        /// </summary>
        public void NotifyAllPropertiesChanged() => this.OnPropertyChanged(string.Empty);
    }
}
