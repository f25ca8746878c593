/*
 * Entity holding one Label string, stored through the registered LabelProperty and read and
 * written with GetProperty and SetProperty.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO;

namespace CYVIVO.Rbac.APPMenus
{
    public class Operation : DataEntity
    {
        public static readonly Property<string> LabelProperty = P<Operation>.Register(e => e.Label);

        /// <summary>
        /// 操作名
        /// </summary>
        [Label("操作名")]
        public string Label
        {
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }
    }
}
