/*
 * Extends PackingLabelEx as a separate root entity that adds one boolean, IsPhantom, read and
 * written through the managed IsPhantomProperty. DeletePackingLabelConfig maps it onto the
 * PACK_LABEL table and turns off phantoms and data sync for it.
 */
using System;

using CYVIVO;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// DeletePackingLabel
    /// <para>标签查询</para>
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("标签查询")]
    public class DeletePackingLabel : PackingLabelEx
    {
        #region 幽灵删除

        /// <summary>
        /// 幽灵删除Property
        /// </summary>
        [Label("幽灵删除")]
        public static readonly Property<bool> IsPhantomProperty = P<DeletePackingLabel>.Register(e => e.IsPhantom);

        /// <summary>
        /// 幽灵删除
        /// </summary>
        public bool IsPhantom
        {
            get { return GetProperty(IsPhantomProperty); }
            set { SetProperty(IsPhantomProperty, value); }
        }

        #endregion
    }
}
