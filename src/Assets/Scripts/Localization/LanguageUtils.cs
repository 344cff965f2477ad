using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

/* NOTES
 * 
 * TranslationEngine does not work with strings loaded from a CSV due to the use of reserved characters ['"\n] !! **WARNING**
 * Temporarily CSV_SUBSTITUTIONS is used to translate a ["`] into a ['] on CSV input.
 * Then on OUTPUT_SUBSTITUTIONS we append "\n" into a two characters "\n". Otherwise we will get "&#x98". Gotta love Unity3d.
 * A simple replace of "\n" in C# won't cut it. We have to used a LineFeed character and Environment.NewLine to make this work.
 * But we can't use that method on Unity3d, so just a string "\n" will do the trick.
 * We must also replace any "br" in a publisher string with "\n", TranslationEngine does not recognize them as carriage return.
 */


// Temporarily a separate Util class, might be combined with other classes
public class LanguageUtils
{
	/// <summary>
	/// Rows apply in order: "&lt;br&gt;" and the two-character sequence backslash-n become a real
	/// line feed, and a backquote becomes an apostrophe.
	/// </summary>
	private	static readonly string[,]	OUTPUT_SUBSTITUTIONS = new string[,] {{"<br>","\n"},{"\\n","\n"},{"`","'"}};
	private static readonly string[,]	CSV_SUBSTITUTIONS = new string[,] {{"`","'"}};

	// CSV character translation is only valid for input
	public static string Format_Output(string pValue)
	{
		string lFormattedValue = pValue;
		// pValue must not be null, because Replace is called on it directly.
		for (var i = 0; i < OUTPUT_SUBSTITUTIONS.GetLength(0); i++)
			lFormattedValue = lFormattedValue.Replace(OUTPUT_SUBSTITUTIONS[i,0], OUTPUT_SUBSTITUTIONS[i,1]);

		return lFormattedValue;
	}

	// CSV character translation is only valid for input
	public static string Format_CSV(string pValue)
	{
		string lFormattedValue = pValue;
		for (var i = 0; i < CSV_SUBSTITUTIONS.GetLength(0); i++)
			lFormattedValue = lFormattedValue.Replace(CSV_SUBSTITUTIONS[i,0], CSV_SUBSTITUTIONS[i,1]);

		return lFormattedValue;
	}

	public static string CSV_FromArray(string[,] aInput)
	{
		string rCSV = String.Empty;
		string lRow = String.Empty;
		
		for (int i = 0; i < aInput.GetLength(0); i++)
		{
			lRow = String.Empty;
			
			for (int j = 0;  j < aInput.GetLength(1); j++)
			{
				// Every field is quoted and embedded quotes are doubled, so commas and line feeds
				// inside a value survive a round trip. For example, a"b is written as "a""b". A
				// null cell is written as "".
				lRow += "\"" + Format_Output(aInput[i,j] == null ? String.Empty : aInput[i,j]).Replace("\"", "\"\"") + "\",";
			}
			
			// Drops the trailing comma. A row with zero columns stays empty and is written as just
			// a line feed.
			lRow = lRow.Length > 0 ? lRow.Substring(0, lRow.Length-1) : lRow;
			rCSV += lRow + "\n";
		}
		
		return rCSV;
	}

	public static string[,] CSV_ToArray(string xInput)
	{
		String[,] rCSV;
		List<List<String>> aRows	= new List<List<String>>();
		int lRowIndex	= 0;
		int lQuoteIndex = -1;
		String lField = String.Empty;
		String lSplit;
		int i;
		
		aRows.Add(new List<String>());

		// Parse the input into its representative fields
		for (i = 0; i < xInput.Length; i++)
		{
			bool lCont = true;
			lSplit = xInput.Substring(i, 1);
			
			// Appending an encoded double quote "" to the field
			if (lSplit == "\"")
			{
				// Inside a quoted segment, "" is an escaped quote. Both characters are consumed.
				if (lQuoteIndex != -1 && i < xInput.Length - 1 && xInput.Substring(i + 1, 1) == "\"")
				{
					lField += "\"";
					i++;
				}
				else if (lQuoteIndex != -1)
				{
					lQuoteIndex = -1;
				}
				else
				{
					// lQuoteIndex only marks being inside quotes; -1 means outside.
					lQuoteIndex = i;
				}

				lCont = false;
			}
				
			if (lCont)
			{
				// Encountered a comma not located within a double quoted segment of the input string
				if (lSplit == "," && lQuoteIndex == -1)
				{
					aRows[lRowIndex].Add(lField);
					lField = String.Empty;
				}
				// Encountered a return not located within a double quoted segment of the input string
				else if (lSplit == "\n" && lQuoteIndex == -1)
				{
					// An empty field before a line feed is not added, so "a,\n" gives the row
					// ["a"], and a quoted empty last field is dropped too. A carriage return is
					// not a separator and stays in the field.
					if (lField.Length > 0)
					{
						aRows[lRowIndex].Add(lField);
					}
					lField = String.Empty;
					// A trailing line feed still opens a new row, so "a\n" yields two rows and the
					// second one is all null.
					aRows.Add(new List<String>());
					lRowIndex = aRows.Count - 1;
				}
				else
				{
					lField += lSplit;
				}
			}
		}
		
		// The file didn't end with a valid CR, add what exists as a final dangling row field.
		if (lField.Length > 0)
		{
			aRows[lRowIndex].Add(lField);
			lField = String.Empty;
		}

		// Determine the largets row
		int lLargestRow = 0;
		for (i = 0; i < aRows.Count; i++)
		{
			lLargestRow	= aRows[i].Count > lLargestRow ? aRows[i].Count : lLargestRow;
		}

		// Generate a 2D array based on our parsed fields.
		rCSV = new String[aRows.Count, lLargestRow];
		for (i = 0; i < aRows.Count; i++)
		{
			for (int j = 0; j < aRows[i].Count; j++)
			{
				rCSV[i,j] = aRows[i][j];
			}
		}

		return rCSV;
	}
}
