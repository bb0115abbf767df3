/*
 * Shuffles a list in place, Fisher–Yates style, drawing from one shared Random.
 */
using System;
using System.Collections.Generic;

namespace RenneVan
{
	public static class ListExtensions
	{
		private static Random random = new Random();
		
		public static void Shuffle<T>(this IList<T> list)
		{
			int n = list.Count;
			while (n > 1)
			{
				n--;
				// k runs from 0 to n inclusive, so an item may stay in place.
				int k =random.Next(n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}
    }
}
