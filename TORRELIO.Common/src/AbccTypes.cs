/*
 * Converts between .NET values and the byte layout used for ABCC fieldbus data, and decides which
 * types take part. SupportedTypes is the gate: IsSupportedType checks membership,
 * GetFieldbusSizeOfType gives a supported type's width on the wire, and ConvertFromBytes uses both
 * to reject an unknown type or a wrong byte count before decoding. ConvertToBytes goes the other
 * way and also accepts sequences of the bool, numeric and char types, which it flattens element by
 * element. Both directions reverse byte order only when the requested order differs from the
 * host's, and both encode characters through the one shared ISO-8859-1 encoding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace TORRELIO.Common
{
	#region Public Classes/Structures

	/// <summary>
	///     Allowable types for the ABCC Driver interface defined in abcc_types.h
	///     Modelled as an object as ToString will return
	///     the type name as it should be used in the C++ source code.
	/// </summary>
	public static class AbccTypes
	{
		#region Private Fields
		/// <summary>
		/// ISO-8859-1 uses exactly one byte per character, so a string of n characters becomes n
		/// bytes. The Lazy defers the GetEncoding lookup until the first string or char conversion.
		/// </summary>
		private static Lazy<Encoding> stringEncoding = new Lazy<Encoding>(() => Encoding.GetEncoding("ISO-8859-1"));

		#endregion

		#region Internal Fields
		/// <summary>
		/// This list has twelve entries, and it is what IsSupportedType, GetFieldbusSizeOfType and
		/// both ConvertFromBytes overloads check. Every entry has a matching decode branch in
		/// ConvertFromBytes. Wrapping the list in a ReadOnlyCollection stops callers from changing
		/// it through SupportedTypes.
		/// </summary>
		private static readonly IList<Type> supportedTypes = new ReadOnlyCollection<Type>(
			new Type[]
			{
				typeof(bool),
				typeof(SByte),
				typeof(Int16),
				typeof(Int32),
				typeof(Int64),
				typeof(Byte),
				typeof(UInt16),
				typeof(UInt32),
				typeof(UInt64),
				typeof(char),
				typeof(string),
				typeof(float)
			});
		#endregion

		#region Public Properties

		/// <summary>Gets the default string encoding.</summary>
		public static Encoding StringEncoding
		{
			get { return stringEncoding.Value; }
		}

		/// <summary>Gets the ABCC supported types.</summary>
		public static IList<System.Type> SupportedTypes
		{
			get { return supportedTypes; }
		}
		#endregion

		#region Public Methods

		/// <summary>Determines whether the specified type is a supported ABCC type.</summary>
		public static bool IsSupportedType(Type type)
		{
			// Exact type match only, so a null type, an array type or a subclass all count as
			// unsupported.
			return SupportedTypes.Contains(type);
		}

		/// <summary>The number of bytes that is used on the filedbus for
		/// a value. E.g., in case of char the "size of" overrepresents the data
		/// length due to Unicode representation of chars and strings.</summary>
		/// <exception cref="ArgumentException">type is null or not a supported type.</exception>
		public static int GetFieldbusSizeOfType(Type type)
		{
			// A null type also fails this check, so null is reported as an ArgumentException here,
			// not an ArgumentNullException.
			if (!IsSupportedType(type))
			{
				throw new ArgumentException("type");
			}
			// A string is sized per character, so the result for string is the width of one char,
			// not of the whole text.
			if (type == typeof (string))
			{
				type = typeof (char);
			}

			// Marshal.SizeOf reports 4 for bool because it marshals bool as a Win32 BOOL, but on
			// the fieldbus a bool takes one byte.
			if (type == typeof (bool))
			{
				return 1;
			}
            
			// Marshal.SizeOf gives the unmanaged width, for example UInt16 → 2, Int64 → 8 and
			// float → 4, and char → 1 because char marshals as a one-byte ANSI character by
			// default.
			return Marshal.SizeOf(type);
		}

		/// <summary>Converts a value to an ABCC instance.</summary>
		/// <exception cref="ArgumentNullException">abccValue is null.</exception>
		/// <exception cref="NotImplementedException">The requested type conversion algorithm is not implemented (yet).</exception>
		public static IEnumerable<byte> ConvertToBytes(object abccValue, bool toLittleEndian)
		{
			if (abccValue == null)
			{
				throw new ArgumentNullException("abccValue");
			}

			// Single values are matched by exact GetType, and sequences are matched with an 'as
			// IEnumerable<T>' test. Each scalar check comes before its sequence check.
			if (abccValue.GetType() == typeof(bool))
			{
				// BitConverter writes a bool as a single byte, 1 for true and 0 for false, so byte
				// order does not apply.
				return BitConverter.GetBytes((bool)abccValue);
			}

			var abccArrayOfBool = abccValue as IEnumerable<bool>;
			if (abccArrayOfBool != null)
			{
				// Select is deferred, so the caller's sequence is read only when the result is
				// enumerated. Each element becomes 1 or 0.
				return abccArrayOfBool.Select(item => (item == false) ? (byte)0 : (byte)1);
			}

			if (abccValue.GetType() == typeof(sbyte))
			{
				// The cast keeps the bit pattern, for example -1 becomes 0xFF.
				return new[] { (byte)(sbyte)abccValue };
			}

			var abccArrayOfSByte = abccValue as IEnumerable<sbyte>;
			if (abccArrayOfSByte != null)
			{
				return abccArrayOfSByte.Select(item => (byte)item);
			}

			if (abccValue.GetType() == typeof(short))
			{
				// BitConverter returns bytes in host order, so they are reversed only when the
				// host order differs from the one requested. For example, 0x0102 requested as
				// big-endian on a little-endian host comes out of GetBytes as 02 01, and after
				// reversal it is 01 02.
				if (BitConverter.IsLittleEndian != toLittleEndian)
				{
					return BitConverter.GetBytes((short)abccValue).Reverse();
				}
				else
				{
					return BitConverter.GetBytes((short)abccValue);
				}
			}

			var abccArrayOfInt16 = abccValue as IEnumerable<short>;
			if (abccArrayOfInt16 != null)
			{
				// Each element's bytes are appended in element order, so n elements give 2·n bytes
				// here. An empty sequence gives an empty result.
				IEnumerable<byte> intermediate = new byte[0];
				foreach (var item in abccArrayOfInt16)
				{
					IEnumerable<byte> bytes;
					if (BitConverter.IsLittleEndian != toLittleEndian)
					{
						bytes = BitConverter.GetBytes(item).Reverse();
					}
					else
					{
						bytes = BitConverter.GetBytes(item);
					}
					intermediate = intermediate.Concat(bytes);
				}
				return intermediate;
			}

			if (abccValue.GetType() == typeof(int))
			{
				if (BitConverter.IsLittleEndian != toLittleEndian)
				{
					return BitConverter.GetBytes((int)abccValue).Reverse();
				}
				else
				{
					return BitConverter.GetBytes((int)abccValue);
				}
			}

			var abccArrayOfInt32 = abccValue as IEnumerable<int>;
			if (abccArrayOfInt32 != null)
			{
				IEnumerable<byte> intermediate = new byte[0];
				foreach (var item in abccArrayOfInt32)
				{
					IEnumerable<byte> bytes;
					if (BitConverter.IsLittleEndian != toLittleEndian)
					{
						bytes = BitConverter.GetBytes(item).Reverse();
					}
					else
					{
						bytes = BitConverter.GetBytes(item);
					}
					intermediate = intermediate.Concat(bytes);
				}
				return intermediate;
			}

			if (abccValue.GetType() == typeof(long))
			{
				if (BitConverter.IsLittleEndian != toLittleEndian)
				{
					return BitConverter.GetBytes((long)abccValue).Reverse();
				}
				else
				{
					return BitConverter.GetBytes((long)abccValue);
				}
			}

			var abccArrayOfInt64 = abccValue as IEnumerable<long>;
			if (abccArrayOfInt64 != null)
			{
				IEnumerable<byte> intermediate = new byte[0];
				foreach (var item in abccArrayOfInt64)
				{
					IEnumerable<byte> bytes;
					if (BitConverter.IsLittleEndian != toLittleEndian)
					{
						bytes = BitConverter.GetBytes(item).Reverse();
					}
					else
					{
						bytes = BitConverter.GetBytes(item);
					}
					intermediate = intermediate.Concat(bytes);
				}
				return intermediate;
			}

			if (abccValue.GetType() == typeof(byte))
			{
				return new[] { (byte)abccValue };
			}

			var abccArrayOfByte = abccValue as IEnumerable<byte>;
			if (abccArrayOfByte != null)
			{
				// The caller's own byte sequence is returned as it is, not a copy.
				return abccArrayOfByte;
			}

			if (abccValue.GetType() == typeof(UInt16))
			{
				if (BitConverter.IsLittleEndian != toLittleEndian)
				{
					return BitConverter.GetBytes((UInt16)abccValue).Reverse();
				}
				else
				{
					return BitConverter.GetBytes((UInt16)abccValue);
				}
			}

			var abccArrayOfUInt16 = abccValue as IEnumerable<UInt16>;
			if (abccArrayOfUInt16 != null)
			{
				IEnumerable<byte> intermediate = new byte[0];
				foreach (var item in abccArrayOfUInt16)
				{
					IEnumerable<byte> bytes;
					if (BitConverter.IsLittleEndian != toLittleEndian)
					{
						bytes = BitConverter.GetBytes(item).Reverse();
					}
					else
					{
						bytes = BitConverter.GetBytes(item);
					}
					intermediate = intermediate.Concat(bytes);
				}
				return intermediate;
			}
			
			if (abccValue.GetType() == typeof(UInt32))
			{
				if (BitConverter.IsLittleEndian != toLittleEndian)
				{
					return BitConverter.GetBytes((UInt32)abccValue).Reverse();
				}
				else
				{
					return BitConverter.GetBytes((UInt32)abccValue);
				}
			}

			var abccArrayOfUInt32 = abccValue as IEnumerable<UInt32>;
			if (abccArrayOfUInt32 != null)
			{
				IEnumerable<byte> intermediate = new byte[0];
				foreach (var item in abccArrayOfUInt32)
				{
					IEnumerable<byte> bytes;
					if (BitConverter.IsLittleEndian != toLittleEndian)
					{
						bytes = BitConverter.GetBytes(item).Reverse();
					}
					else
					{
						bytes = BitConverter.GetBytes(item);
					}
					intermediate = intermediate.Concat(bytes);
				}
				return intermediate;
			}
			
			if (abccValue.GetType() == typeof(UInt64))
			{
				if (BitConverter.IsLittleEndian != toLittleEndian)
				{
					return BitConverter.GetBytes((UInt64)abccValue).Reverse();
				}
				else
				{
					return BitConverter.GetBytes((UInt64)abccValue);
				}
			}

			var abccArrayOfUInt64 = abccValue as IEnumerable<UInt64>;
			if (abccArrayOfUInt64 != null)
			{
				IEnumerable<byte> intermediate = new byte[0];
				foreach (var item in abccArrayOfUInt64)
				{
					IEnumerable<byte> bytes;
					if (BitConverter.IsLittleEndian != toLittleEndian)
					{
						bytes = BitConverter.GetBytes(item).Reverse();
					}
					else
					{
						bytes = BitConverter.GetBytes(item);
					}
					intermediate = intermediate.Concat(bytes);
				}
				return intermediate;
			}

			// The string check has to come before the IEnumerable<char> test because a string is
			// also an IEnumerable<char>. Both paths would give the same Latin-1 bytes.
			if (abccValue.GetType() == typeof (string))
			{
				return StringEncoding.GetBytes((string) abccValue);
			}
			
			if (abccValue.GetType() == typeof (char))
			{
				return StringEncoding.GetBytes(new[] { (char)abccValue });
			}

			var abccArrayOfChar = abccValue as IEnumerable<char>;
			if (abccArrayOfChar != null)
			{
				return StringEncoding.GetBytes(abccArrayOfChar.ToArray());
			}

			if (abccValue.GetType() == typeof (float))
			{
				// Same reversal rule as the integer types, applied to the four IEEE 754 bytes from
				// BitConverter.
				return BitConverter.IsLittleEndian != toLittleEndian ? BitConverter.GetBytes((float) abccValue).Reverse() : BitConverter.GetBytes((float) abccValue);
			}

			var abccArrayOfFloat = abccValue as IEnumerable<float>;
			if (abccArrayOfFloat != null)
			{
				IEnumerable<byte> intermediate = new byte[0];
				foreach (float item in abccArrayOfFloat)
				{
					intermediate = intermediate.Concat(BitConverter.IsLittleEndian != toLittleEndian ? BitConverter.GetBytes(item).Reverse() : BitConverter.GetBytes(item));
				}
				return intermediate;
			}

			// Reached for any other type, such as double, decimal or a sequence of strings.
			throw new NotImplementedException(String.Format("Values of type {0} is not yet supported.", abccValue.GetType().Name));
		}

		/// <summary>Converts an ABCC instance to a value.</summary>
		/// <exception cref="ArgumentNullException">value is null.</exception>
		/// <exception cref="ArgumentNullException">type is null.</exception>
		/// <exception cref="ArgumentException">type is not a supported type.</exception>
		/// <exception cref="NotImplementedException">The requested type conversion algorithm is not implemented (yet).</exception>
		public static object ConvertFromBytes(IList<byte> value, Type type, bool isLittleEndian)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			if(!IsSupportedType(type))
			{
				throw new ArgumentException("type");
			}
			// Every type except string must arrive with exactly its fieldbus width, for example 4
			// bytes for Int32 and 1 for bool or char. A string may have any length, including
			// zero.
			if (value.Count != GetFieldbusSizeOfType(type) && type != typeof(string))
			{
				throw new ArgumentException("The number of bytes does not match the type.");
			}
			// After the checks the bytes are handed to the IReadOnlyList overload, which repeats
			// the same validation before decoding.
			return ConvertFromBytes(value.AsReadOnly(), type, isLittleEndian);
		}

		/// <summary>Converts an ABCC instance to a value.</summary>
		/// <exception cref="ArgumentNullException">value is null.</exception>
		/// <exception cref="ArgumentNullException">type is null.</exception>
		/// <exception cref="ArgumentException">type is not a supported type.</exception>
		/// <exception cref="NotImplementedException">The requested type conversion algorithm is not implemented (yet).</exception>
		public static object ConvertFromBytes(IReadOnlyList<byte> value, Type type, bool isLittleEndian)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			if (!IsSupportedType(type))
			{
				throw new ArgumentException("type");
			}
			// The checks match the IList overload, so both entry points accept and reject the same
			// inputs.
			if (value.Count != GetFieldbusSizeOfType(type) && type != typeof(string))
			{
				throw new ArgumentException("The number of bytes does not match the type.");
			}

			// This is lazy so the copy and reversal happen only for the multi-byte number types.
			// For example, big-endian 00 00 01 00 on a little-endian host becomes 00 01 00 00,
			// which reads as 256.
			var convertedValue = new Lazy<byte[]>(() => (isLittleEndian == BitConverter.IsLittleEndian) ? value.ToArray() : value.Reverse().ToArray());

            Object result;
			if (type == typeof (bool))
            {
                // Any nonzero byte decodes as true, not only 1.
                result = value[0] != 0;
            }
            else if (type == typeof(sbyte))
            {
                // Unchecked cast that reinterprets the bit pattern, for example 0xFF becomes -1.
                result = (sbyte)value[0];
            }
            else if (type == typeof(short))
            {
				// BitConverter reads bytes in host order, which is why it is given the possibly
				// reversed copy and not the raw input.
				result = BitConverter.ToInt16(convertedValue.Value, 0);
            } 
			else if (type == typeof (int))
            {
				result = BitConverter.ToInt32(convertedValue.Value, 0);
            } 
			else if (type == typeof(long))
            {
				result = BitConverter.ToInt64(convertedValue.Value, 0);
            }
            else if (type == typeof(byte))
            {
                // A single byte needs no order handling and is returned as read.
                result = value[0];
            }
            else if (type == typeof(UInt16))
            {
				result = BitConverter.ToUInt16(convertedValue.Value, 0);
            }
            else if (type == typeof(UInt32))
            {
                // For example, big-endian 00 00 00 2A becomes 2A 00 00 00 on a little-endian host
                // and reads as 42.
                result = BitConverter.ToUInt32(convertedValue.Value, 0);
            }
            else if (type == typeof(UInt64))
            {
                result = BitConverter.ToUInt64(convertedValue.Value, 0);
            }
            else if (type == typeof(char))
            {
				// Latin-1 maps each byte to the character with the same code, for example 0x41 →
				// 'A'. The size check guarantees exactly one byte here.
				result = StringEncoding.GetString(value.ToArray())[0];
            }
            else if (type == typeof(string))
            {
				// The whole list is decoded, one character per byte. An empty list gives an empty
				// string.
				result = StringEncoding.GetString(value.ToArray());
			}
			else if (type == typeof(float))
            {
				result = BitConverter.ToSingle(convertedValue.Value, 0);
			}
			else
			{
				// Every supported type has a branch above, so this is reached only if a type is
				// added to supportedTypes without a matching branch here.
				throw new NotImplementedException(string.Format("The type {0} is not yet supported.", type.Name));
			}

		    return result;
		}
		#endregion

	}
	#endregion
}
