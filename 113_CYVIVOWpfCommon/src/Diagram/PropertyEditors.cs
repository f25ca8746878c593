/*
 * Names the editor kinds that a diagram component property can use, from date pickers to track
 * bars and toggle switches.
 */
namespace CYVIVO.Wpf.Common.Diagram
{
  public enum PropertyEditors
  {
    DatePicker,
    FontEdit,
    BarCodeEdit,
    PopupCalcEdit,
    PopupColorEdit,
    PopupBrushEdit,
    PopupImageEdit,
    TrackBarEdit,
    ZoomTrackBarEdit,
    RangeTrackBarEdit,
    ProgressBarEdit,
    RatingEdit,
    ToggleSwitchEdit
  }
}
