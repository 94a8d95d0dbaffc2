/*
 * Holds a message header and serializes it to bytes with BitConverter, so multibyte fields follow
 * the host's byte order.
 */
using System;
using System.Linq;
using System.Text;

namespace ABCC40_GSD
{
    public class ShicpMsg
    {
        public ushort Header { get; set; }
        public byte[] MacIdDst { get; set; }
        public byte[] MacIdSrc { get; set; }
        public byte Flags { get; set; }
        public byte MsgType { get; set; }
        public ushort Length { get; set; }

        public ShicpMsg()
        {
            // Both MAC arrays start as six zero bytes, so ToArray works before they are set.
            MacIdDst = new byte[6];
            MacIdSrc = new byte[6];
        }

        /// <summary>
        /// Yields 20 bytes with the default arrays: 2+6+6+2+2+2, since Flags and MsgType are each
        /// widened to two bytes. The MAC arrays are copied at whatever length they have, which
        /// changes the total size.
        /// </summary>
        public byte[] ToArray()
        {
            return BitConverter.GetBytes(Header) // 2 bytes
                 .Concat(MacIdDst)                 // 6 bytes
                 .Concat(MacIdSrc)                 // 6 bytes
                 .Concat(BitConverter.GetBytes((short)Flags)) // 2 bytes because of alignment
                 .Concat(BitConverter.GetBytes((short)MsgType)) // 2 bytes because of alignment
                 .Concat(BitConverter.GetBytes(Length)) // 2 bytes
                 .ToArray();
        }
    }
}
