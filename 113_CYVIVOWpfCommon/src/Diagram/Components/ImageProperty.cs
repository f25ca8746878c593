/*
 * Exposes an image item's source, stretch mode and stretch direction to a property editor, and
 * keeps a PNG-encoded copy of the source in a byte array so the image can go through JSON
 * serialization. Source is what the editor sets: it updates the displayed image and refreshes the
 * bytes. SourceData is what Json.NET reads and writes, since Source is ignored: assigning it
 * decodes the bytes back into the displayed image. Each setter writes the other's backing state
 * directly, so neither calls the other.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
    public class ImageProperty : ComponentProperty<ImageItem>
    {
        byte[] _sourceData;

        [JsonIgnore]
        [Category("外观")]
        [PropertyEditor(PropertyEditors.PopupImageEdit)]
        [Description("图像源")]
        [DisplayName("图像源")]
        public virtual ImageSource Source
        {
            get
            {
                return Item.Image.Source;
            }
            set
            {
                Item.Image.Source = value;
                // Only a BitmapSource can be encoded; any other ImageSource, or null, shows on
                // screen but leaves _sourceData as it was.
                BitmapSource source = value as BitmapSource;
                if (source != null)
                {
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    BitmapFrame frame = BitmapFrame.Create(source);
                    encoder.Frames.Add(frame);
                    MemoryStream stream = new MemoryStream();
                    encoder.Save(stream);
                    this._sourceData = stream.ToArray();
                }
            }
        }

        [Browsable(false)]
        public virtual byte[] SourceData
        {
            get
            {
                return _sourceData;
            }
            set
            {
                _sourceData = value;
                // Null bytes leave the currently displayed image untouched.
                if (_sourceData != null)
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.StreamSource = new MemoryStream(_sourceData);
                    bitmap.EndInit();
                    Item.Image.Source = bitmap;
                }
            }
        }


        [Category("外观")]
        [Description("缩放方式")]
        [DisplayName("缩放方式")]
        public virtual Stretch Stretch
        {
            get
            {
                return Item.Image.Stretch;
            }
            set
            {
                Item.Image.Stretch = value;
            }
        }
        [Category("外观")]
        [Description("缩放方向")]
        [DisplayName("缩放方向")]
        public virtual StretchDirection StretchDirection
        {
            get
            {
                return Item.Image.StretchDirection;
            }
            set
            {
                Item.Image.StretchDirection = value;
            }
        }
    }
}
