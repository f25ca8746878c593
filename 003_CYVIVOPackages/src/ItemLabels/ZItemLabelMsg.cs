/*
 * Persists a record holding a label number, the production notice number it relates to, and an
 * optional inspection result, mapped through ZItemLabelMsgConfig to the Z_ITEM_LABEL_MSG table.
 * Unlike the other label entities here, it has no process or machine references and no display
 * label on the class.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.ItemLabels
{

    [Serializable, RootEntity]
    public class ZItemLabelMsg : DataEntity
    {
        /// <summary>
        /// The label number is stored as free text; nothing here checks it against an existing
        /// label.
        /// </summary>
        [Label("标签号")]
        public static readonly Property<String> LabelProperty = P<ZItemLabelMsg>.Register(e => e.Label);
        public String Label
        {
            get { return GetProperty(LabelProperty); }
            set { this.SetProperty(LabelProperty, value); }
        }

        #region ProductionNoteNo 通知单号

        [Label("通知单号")]
        public static readonly Property<String> ProductionNoteNoProperty = P<ZItemLabelMsg>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// 通知单号
        /// </summary> 
        public String ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { this.SetProperty(ProductionNoteNoProperty, value); }
        }

        #endregion

        #region InspectionResult 检验结果

        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<ZItemLabelMsg>.Register(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary> 
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        #endregion


    }

    #region

    internal class ZItemLabelMsgConfig : EntityConfig<ZItemLabelMsg>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties covers the three properties registered on ZItemLabelMsg, so each
            // gets a column in Z_ITEM_LABEL_MSG.
            Meta.MapTable("Z_ITEM_LABEL_MSG").MapAllProperties();
            Meta.EnablePhantoms();

        }
    }
    #endregion

}
