using System;
using System.Collections.Generic;
using System.Linq;

namespace TORRELIO.Common
{
	public static class Converter
	{
		/// <summary>Writes each byte as two upper-case hex digits, with the separator between bytes.</summary>
		/// <exception cref="ArgumentNullException">bytes is null.</exception>
		public static string ToHexString(IEnumerable<byte> bytes, string separator)
		{
			if (bytes == null)
			{
				throw new ArgumentNullException("bytes");
			}

			return string.Join(separator, bytes.Select(item => item.ToString("X2")));
		}
	}
}
