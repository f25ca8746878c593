/*
 * Defines a serializable root view model that carries an equipment picture as raw bytes plus two
 * text values, an information string and a QR code string. Each value is registered once as a
 * static property descriptor through P<InformationViewModel>.Register. The instance accessors read
 * and write through GetProperty and SetProperty, so no backing fields hold the values.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Equipments.EquipAccounts
{
    [Serializable]
    [RootEntity]
    [Label("设备信息")]
    public class InformationViewModel : ViewModel
    {
        [Label("设备图片")]
        public static readonly Property<byte[]> PictureProperty = P<InformationViewModel>.Register(e => e.Picture);
        public byte[] Picture
        {
            get { return GetProperty(PictureProperty); }
            set { SetProperty(PictureProperty, value); }
        }

        [Label("设备信息")]
        public static readonly Property<string> InformationProperty = P<InformationViewModel>.Register(e => e.Information);
        public string Information
        {
            get { return GetProperty(InformationProperty); }
            set { SetProperty(InformationProperty, value); }
        }

        [Label("设备二维码")]
        public static readonly Property<string> QrCodeProperty = P<InformationViewModel>.Register(e => e.QrCode);

        public string QrCode
        {
            get { return GetProperty(QrCodeProperty); }
            set { SetProperty(QrCodeProperty, value); }
        }
    }
}
