/*
 * Printable whose display name marks it as the certificate, inheriting all behavior from
 * BottomPrintable unchanged.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WIP.Security.Prints
{
    [Serializable]
    [DisplayName("合格证")]
    public class ProductCertPrintable : BottomPrintable
    {

        public ProductCertPrintable()
        {

        }
    }
}
