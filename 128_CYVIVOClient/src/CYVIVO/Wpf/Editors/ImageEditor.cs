/*
 * Edits a byte[] property as an image. The property is bound two-way to ImageBox.Value, and
 * ImageBox is a button that shows those bytes as a picture. Clicking it opens a file dialog, and
 * the chosen file's bytes become the new Value. That change then flows back through the binding
 * and triggers the property-changed callback that redraws the picture.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace CYVIVO.Wpf.Editors
{
    /// <summary>
    /// 图片（byte[] 属性）：显示图片，单击选择一个图片文件，文件的内容写入属性
    /// </summary>
    public class ImageEditor : PropertyEditor<BaseEditorConfig>
    {
        /// <summary>编辑器的名称（UseImageEditor）</summary>
        public const string EditorName = "Platform_Image";

        /// <summary>
        /// This is the nested ImageBox's own dependency property, so the binding carries the raw
        /// bytes.
        /// </summary>
        protected override DependencyProperty BindingProperty() => ImageBox.ValueProperty;

        protected override FrameworkElement CreateEditingElement()
        {
            // Set before ResetBinding, so a newly picked file is written to the entity as soon as
            // Value changes, without waiting for focus to leave.
            this.RaisePropertyChangeEvents = true;
            var box = new ImageBox { MinHeight = 48, MinWidth = 48 };
            this.ResetBinding(box);
            this.SetAutomationElement(box);
            return box;
        }

        /// <summary>显示图片的按钮：单击选择图片文件</summary>
        public class ImageBox : Button
        {
            /// <summary>
            /// Two-way by default, so Value written in the click handler reaches the source. The
            /// change callback redraws on every assignment, including null.
            /// </summary>
            public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(byte[]), typeof(ImageBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ImageBox)d).ShowImage()));

            private readonly Image _image = new Image { Stretch = Stretch.Uniform };

            public ImageBox()
            {
                this.Content = _image;
                // When the dialog is cancelled, Value is left unchanged. Only a confirmed file
                // replaces the bytes, with its whole content read at once.
                this.Click += (s, e) =>
                {
                    var dialog = new OpenFileDialog { Filter = "图片|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.ico|所有文件|*.*" };
                    if (dialog.ShowDialog() == true) this.Value = File.ReadAllBytes(dialog.FileName);
                };
            }

            /// <summary>图片文件的内容</summary>
            public byte[] Value
            {
                get => (byte[])this.GetValue(ValueProperty);
                set => this.SetValue(ValueProperty, value);
            }

            private void ShowImage()
            {
                var bytes = this.Value;
                // Null or zero-length bytes clear the picture, and no decode is attempted.
                if (bytes == null || bytes.Length == 0) { _image.Source = null; return; }
                try
                {
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // With OnLoad the whole image is decoded during EndInit, so the MemoryStream
                    // is not needed afterwards. Decode errors also surface at that point, inside
                    // the try.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = new MemoryStream(bytes);
                    bitmap.EndInit();
                    _image.Source = bitmap;
                }
                catch (NotSupportedException)
                {
                    _image.Source = null;
                }
            }
        }
    }
}
