/*
 * Returns a new array of length elements copied from data starting at index.
 */
using System;

namespace BoardKings.Utils
{
	public static class ArrayExtensions
	{
		public static T[] SubArray<T>(this T[] data, int index, int length)
		{
			var result = new T[length];
			Array.Copy(data, index, result, 0, length);
			return result;
		}
	}


}
