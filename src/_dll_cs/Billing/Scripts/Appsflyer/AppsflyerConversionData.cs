/*
 * Holds one conversion-data reply, either raw data or an error text; any non-null Error, even an
 * empty one, makes IsError true and makes ToString show only the error.
 */
using UnityEngine;

namespace MideRel.Appsflyer
{
	public class AppsflyerConversionData
	{
		public string RawConversionData;
		public string Error;

		public bool IsError
		{
			get { return Error != null; }
		}

		public override string ToString ()
		{
			return IsError ? string.Format("[AppsflyerConversionData: Error={0}]",Error) : string.Format("[AppsflyerConversionData: RawConversionData={0}]",RawConversionData);
		}
	}
}
