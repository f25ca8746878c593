/*
 * Loads the colour recipe records of the work card's production note. The query to
 * ColorRecipeRecordController runs once, in the constructor, filtered by the note's number. The
 * list is not queried again afterwards.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ColorRecipeRecords;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 颜色判定：通知单的配色记录（检测值与判定描述）
    /// </summary>
    [Serializable, RootEntity]
    public class ColorDeterminationViewModel : ReturnPreviousViewModel
    {
        public ColorDeterminationViewModel(BaseProcessViewModel vm)
        {
            this.DataContext = vm;
            // The criteria set only ProductionNoteNo. When vm or any link of its note chain is
            // null, that filter value is null.
            this.ColorRecipeRecords = AppRuntime.Service.Resolve<ColorRecipeRecordController>().GetColorRecipeRecords(new ColorRecipeRecordCriteria
            {
                ProductionNoteNo = vm?.SilkWOProdNote?.ProductionNote?.No
            });
        }

        [Label("配色记录")]
        public static readonly Property<EntityList<ColorRecipeRecord>> ColorRecipeRecordsProperty = P<ColorDeterminationViewModel>.Register(e => e.ColorRecipeRecords);
        public EntityList<ColorRecipeRecord> ColorRecipeRecords
        {
            get { return GetProperty(ColorRecipeRecordsProperty); }
            set { SetProperty(ColorRecipeRecordsProperty, value); }
        }
    }
}
