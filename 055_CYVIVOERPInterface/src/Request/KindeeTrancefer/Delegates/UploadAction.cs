/*
 * Signature of Catch handlers; DoUpload calls each one with the order and the exception a failing
 * operation caught.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.K3.Common.KindeeTrancefer;

namespace CYVIVO.ERPInterface.Request.KindeeTrancefer.Delegates
{
    public delegate void OnErrorDelegate<T>(BaseOrder<T> order, Exception exception) where T : Entity, new();
}
