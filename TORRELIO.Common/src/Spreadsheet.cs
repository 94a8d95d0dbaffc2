using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace TORRELIO.Common
{
	public class Spreadsheet
	{
		/// <summary>Given a range (e.g. A1:B2) returns a 2-tuple containing the beginning and end identifier of the range.</summary>
		/// <param name="range">The range to parse.</param>
		/// <returns>A 2-tuple containing the beginning and end identifier of the range.</returns>
		public static Tuple<string, string> SplitRange(string range)
		{
			if (range == null)
			{
				throw new ArgumentNullException("range");
			}

			// Exactly one colon is required. The parts on each side are not validated, so "A1:"
			// gives ("A1", "").
			if (range.Count(character => character == ':') != 1)
			{
				throw new ArgumentException("Not a valid range.", "range");
			}

			string[] identifiers = range.Split(':');
			return Tuple.Create(identifiers[0], identifiers[1]);
		}

		/// <summary>Convert and identifier to a row and a column index (both 0-based).</summary>
		/// <param name="cellIdentifier">The identifier to convert.</param>
		/// <param name="rowIndex">The row index (zero-based).</param>
		/// <param name="columnIndex">The column index (zero-based).</param>
		/// <exception cref="ArgumentNullException">cellIdentifier is null.</exception>
		/// <exception cref="ArgumentException">cellIdentifier consists of whitespace only or cellIdentifier is not in the correct form (A-Z)+(0-9)+.</exception>
		public static void IdentifierToIndices(string cellIdentifier, out int rowIndex, out int columnIndex)
		{
			if (cellIdentifier == null)
			{
				throw new ArgumentNullException("cellIdentifier");
			}

			if (Regex.IsMatch(cellIdentifier, @"^[a-zA-Z]+[0-9]+$") == false)
			{
				throw new ArgumentException("Invalid cell identifier", "cellIdentifier");
			}

			// Upper-casing lets "ab12" parse like "AB12". The check above guarantees this match
			// succeeds.
			Match match = Regex.Match(cellIdentifier.ToUpperInvariant(), @"^([A-Z]+)([0-9]+)$");

			// int.Parse throws OverflowException for row numbers too large for an int. Row "0"
			// gives rowIndex -1.
			rowIndex = int.Parse(match.Groups[2].Value);
			rowIndex--; // As we use 0-based indexing we transform row number (1-based) to rowIndex (0-based) here.

			columnIndex = 0;

			string columnLetters = match.Groups[1].Value;

			for (int i = 0; i < columnLetters.Length; i++)
			{
				char c = columnLetters[i];
				// This is bijective base 26: "AB" is 1*26 + 2 = 28, which becomes column index 27.
				columnIndex = columnIndex * 26 + ((c - 'A' + 1));
			}
			columnIndex--; // As we use 0-based indexing we transform columIndex (1-based) to columnIndex (0-based) here.
		}

		/// <summary>Convert a 0-based column index to the column identifier (A-Z)+.</summary>
		/// <param name="columnIndex">The 0-based column index.</param>
		/// <returns>The column identifier (A-Z)+.</returns>
		public static string ColumnIndexToIdentifier(int columnIndex)
		{
			if (columnIndex < 0)
			{
				throw new ArgumentException("Invalid column index", "columnIndex");
			}
			columnIndex++; // As we use 0-based indexing we transform columIndex (0-based) to columnIndex (1-based) here.

			string columnName = "";

			while (columnIndex != 0)
			{
				// This inverts the loop in IdentifierToIndices: 28 gives mod 1 ('B'), then (28 -
				// 1) / 26 = 1 gives 'A', so the result is "AB".
				int mod = ((columnIndex - 1) % 26);
				columnName = ((char)('A' + mod)).ToString() + columnName;
				columnIndex = (columnIndex - mod) / 26;
			}

			return columnName;
		}

		/// <summary>Convert a 0-based row index and column index to a identifier.</summary>
		/// <param name="rowIndex">The 0-based row index.</param>
		/// <param name="columnIndex">The 0-based column index.</param>
		/// <returns>An identifier for rowIndex and columnIndex.</returns>
		public static string IndicesToIdentifier(int rowIndex, int columnIndex)
		{
			if (rowIndex < 0)
			{
				throw new ArgumentException("Invalid row index", "rowIndex");
			}
			if (columnIndex < 0)
			{
				throw new ArgumentException("Invalid column index", "columnIndex");
			}
			// Column letters come before the row number: (0, 27) gives "AB1".
			return string.Format("{1}{0}", rowIndex + 1, ColumnIndexToIdentifier(columnIndex));
		}
	}
}
