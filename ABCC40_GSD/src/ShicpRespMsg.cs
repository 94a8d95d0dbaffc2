/*
 * Holds a response message's fields: the same header fields as ShicpMsg, followed by version and
 * description entries, each with a key, a length and a byte array. It has no parsing logic, so the
 * code that fills it must set every field.
 */
using System;

namespace ABCC40_GSD
{
    public class ShicpRespMsg
    {
        public ushort Header { get; set; }
        public byte[] MacIdDst { get; set; }
        public byte[] MacIdSrc { get; set; }
        public byte Flags { get; set; }
        public byte MsgType { get; set; }
        public ushort Length { get; set; }

        public ushort AuthReqKey { get; set; }
        public byte AuthReqKey2 { get; set; }
        public byte ModuleVerKey { get; set; }
        public byte ModuleVerLen { get; set; }
        public byte[] ModuleVer { get; set; }

        public byte ModuleDescrKey { get; set; }
        public byte ModuleDescrLen { get; set; }
        public byte[] ModuleDescr { get; set; }
        /// <summary>
        /// Only the MAC arrays are preallocated; ModuleVer and ModuleDescr stay null until they are
        /// assigned.
        /// </summary>
        public ShicpRespMsg()
        {
            MacIdDst = new byte[6];
            MacIdSrc = new byte[6];
        }
    }
}
