/*
 * Makes a deep copy of an object by writing it to a memory stream with DataContractSerializer and
 * reading it back as a List<T>.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace CYVIVO.APS.Scheduling.DailySchedules
{
    public static class DeepCopy
    {
        public static List<T> Clone<T>(Object List)
        {
            using (Stream stream = new MemoryStream())
            {
                // PreserveObjectReferences keeps shared or circular references as single objects
                // in the copy.
                var serializer = new DataContractSerializer(List.GetType(), new DataContractSerializerSettings { PreserveObjectReferences = true });
                serializer.WriteObject(stream, List);
                // Rewinds the stream so reading starts at the written data.
                stream.Seek(0, SeekOrigin.Begin);
                return serializer.ReadObject(stream) as List<T>;
            }
        }
    }
}
