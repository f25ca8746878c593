/*
 * One label/value row of production note information, the item type of the note property and extra
 * info collections in the process view model.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
    [Serializable]
    public class ProdNoteProperty : ViewModel
    {
        #region Properties
        [Label("标题")]
        public static readonly Property<string> InfoNameProperty =
        P<ProdNoteProperty>.Register(e => e.InfoName);
        /// <summary>
        /// InfoName is the label text; InfoValue below is its display value, both stored through
        /// the base ViewModel's property store.
        /// </summary>
        public string InfoName
        {
            get { return GetProperty(InfoNameProperty); }
            set { SetProperty(InfoNameProperty, value); }
        }

        [Label("信息值")]
        public static readonly Property<string> InfoValueProperty =
        P<ProdNoteProperty>.Register(e => e.InfoValue);
        public string InfoValue
        {
            get { return GetProperty(InfoValueProperty); }
            set { SetProperty(InfoValueProperty, value); }
        }
        #endregion
    }
}
