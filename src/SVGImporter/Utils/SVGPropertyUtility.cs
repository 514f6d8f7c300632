/*
 * Each setter writes the new value only when it differs from the current one and returns whether
 * it wrote. SetColor compares the four channels exactly. SetClass treats two nulls as equal and
 * otherwise relies on the current value's Equals, so going from null to non-null or back counts as
 * a change.
 */
using UnityEngine;

namespace SVGImporter.Utils
{
	/// <summary>
	/// Collection of utility functions to operate on unity properties.
	/// </summary>
	public static class SVGPropertyUtility
	{	
		public static bool SetColor(ref Color currentValue, Color newValue)
		{
			if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a){
				return false;
			}

			currentValue = newValue;

			return true;
		}

		public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
		{
			if (currentValue.Equals(newValue)) {
				return false;
			}

			currentValue = newValue;
			return true;
		}

		public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
		{
			if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue))) {
				return false;
			}

			currentValue = newValue;
			return true;
		}
	}	
}
