/*
 * Returns an array's first element, or the type default if empty; null throws.
 */
using System;

internal static class ArrayHelper
{
	internal static T FirstElementOrDefault<T>(T[] array)
	{
		if (array == null)
			throw new ArgumentNullException();

		if (array.Length != 0)
			return array[0];

		return default(T);
	}
}
