/*
 * Defines the base root entity for inspection bills. It holds an optional link to a production
 * note, stored as a nullable id paired with the ProductionNote entity reference.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ObjectModel;


namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验单据基类
    /// </summary>
    [Serializable, RootEntity]
    [Label("检验单据基类")]
    public class NoteBillCore : DataEntity
    {
        #region 生产通知单

        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<NoteBillCore>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Normal);

        public double? ProductionNoteId
        {
            // The id goes through the nullable accessors, so a bill without a production note
            // stores null rather than a numeric id.
            get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
            set { this.SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty =
            P<NoteBillCore>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);

        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); }
            set { this.SetRefEntity(ProductionNoteProperty, value); }
        }

        #endregion
        

    }
}
