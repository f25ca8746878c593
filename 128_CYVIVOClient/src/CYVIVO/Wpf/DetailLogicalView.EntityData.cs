/*
 * Typed Data for the detail view. Data that is not an entity reads back as null.
 */
using CYVIVO.Domain;

namespace CYVIVO.Wpf
{
    public partial class DetailLogicalView
    {
        /// <summary>视图的数据（实体）</summary>
        public new Entity Data
        {
            get => base.Data as Entity;
            set => base.Data = value;
        }
    }
}
