/*
 * Gives a media-player item a File path that is edited with FilePropertyEditor. That editor is a
 * DevExpress ButtonEdit whose default button opens a file dialog. Its EditValue is bound two-way
 * to the property named by PropertyEditorBinder, so a chosen file path is written back to that
 * property.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Editors;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
   public class MediaPlayerProperty : ComponentProperty<MediaPlayer>
   {

      [PropertyEditor(typeof(FilePropertyEditor))]
      public string File { get; set; }
   }

   public class FilePropertyEditor : ButtonEdit
   {
      public FilePropertyEditor()
      {
         this.DefaultButtonClick += FilePropertyEditor_DefaultButtonClick;
      }
      protected override void OnInitialized(EventArgs e)
      {
         base.OnInitialized(e);
         // The binding is made after base initialization and uses the property name that
         // PropertyEditorBinder reports for this editor.
         string binding = PropertyEditorBinder.GetPropertyName(this);
         this.SetBinding(EditValueProperty, new System.Windows.Data.Binding(binding) { Mode = System.Windows.Data.BindingMode.TwoWay });
      }

      private void FilePropertyEditor_DefaultButtonClick(object sender, RoutedEventArgs e)
      {
         Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
         // The dialog offers .mp4 files first and all files second.
         openFileDialog.Filter = "视频文件 (*.mp4)|*.mp4|All Files (*.*)|*.*";
         bool? result = openFileDialog.ShowDialog();
         // A cancelled dialog returns false or null, which keeps the current value.
         if (result == true)
         {
            this.EditValue = openFileDialog.FileName;
         }
      }
   }
}
