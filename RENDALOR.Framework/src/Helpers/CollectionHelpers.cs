/*
 * Extension helpers for lists, arrays, dictionaries and observable collections: uniqueness-aware
 * adds and concatenation, subsets, element-wise and unordered equality, wrap-around stepping,
 * reordering, hashing and filled lists. The type lookup pairs with the interface lookup:
 * LookForType walks the base-class chain of a type and, once that chain runs out, hands the
 * gathered chain to LookForInterfaces. It may then write the found value back into the same
 * dictionary under the original type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RENDALOR.Helpers
{
	public static class CollectionHelpers
	{
		/// <summary>
		/// Returns true only when the item was added; the check goes through the list's own
		/// Contains, so equality is whatever that implementation uses.
		/// </summary>
		public static bool AddIfUnique<T>(this IList<T> list, T item)
		{
			if(!list.Contains(item))
			{
				list.Add(item);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Each mask m from 0 to 2^Count-1 selects the items whose bit is set; for three items,
		/// mask 5 (binary 101) yields items 0 and 2, and the eight masks include the empty set.
		/// Evaluation is deferred, so the list is read when the result is enumerated.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> GetPowerSet<T>(this IList<T> list)
		{
			return
				from m in Enumerable.Range(0, 1 << list.Count)
				select
					from i in Enumerable.Range(0, list.Count)
					where(m & (1 << i)) != 0
					select list[i];
		}

		/// <summary>
		/// With equal counts the same updated instance is returned, not a copy; otherwise updated
		/// is repeated once per item of toMatch, so counts 2 and 3 give 6 items.
		/// </summary>
		public static List<T2> GetSimilarLength<T, T2>(this List<T>toMatch, List<T2> updated)
		{
			List<T2> updatedNew = new List<T2>(toMatch.Count);

			if(toMatch.Count != updated.Count)
			{
				for(int nItem = 0; nItem < toMatch.Count; nItem++)
				{
					for(int nItemClone = 0; nItemClone < updated.Count; nItemClone++)
					{
						updatedNew.Add(updated[nItemClone]);
					}
				}
			}
			else
			{
				updatedNew = updated;
			}

			return updatedNew;
		}

		/// <summary>
		/// Same shape as GetSimilarLength, but the repeated items are clones; with equal counts the
		/// original list comes back uncloned.
		/// </summary>
		public static List<T2> CloneSimilarLength<T, T2>(this List<T> toMatch, List<T2> updated) where T2 : ICloneable<T2>
		{
			List<T2> updatedNew = new List<T2>(toMatch.Count);

			if(toMatch.Count != updated.Count)
			{
				for(int nItem = 0; nItem < toMatch.Count; nItem++)
				{
					for(int nItemClone = 0; nItemClone < updated.Count; nItemClone++)
					{
						updatedNew.Add(updated[nItemClone].Clone());
					}
				}
			}
			else
			{
				updatedNew = updated;
			}

			return updatedNew;
		}

		/// <summary>
		/// Duplicates already inside first are kept; only items from second are checked against the
		/// growing result. The result is built eagerly.
		/// </summary>
		public static IEnumerable<T> ConcatUnique<T>(this IEnumerable<T> first, IEnumerable<T> second)
		{
			List<T> toReturn = first.ToList();
			foreach(T item in second)
			{
				if(!toReturn.Contains(item))
					toReturn.Add(item);
			}

			return toReturn;
		}

		public static bool ContentEquals<T>(this IList<T> first, IList<T> second) where T : IEquatable<T>
		{
			if(first == null)
			{
				return second == null;
			}
			else if(second == null)
			{
				return false;
			}

			if(first == second)
			{
				return true;
			}

			if(first.Count != second.Count)
			{
				return false;
			}

			if(first.Count == 0)
			{
				return true;
			}

			// The predicate marks a mismatch at the same index; a null item matches only a null
			// partner, so Any() finding nothing means every position agrees.
			return !first.Where((item, nItem) =>
			{
				      if(item == null)
				      {
					      return second[nItem] != null;
				      }

				      return !item.Equals(second[nItem]);
			      })
			      .Any();
		}

		public static bool ContentEquals<T>(this IList<T> first, IList<T> second, Func <T, T, bool> predicate)
		{
			if(first == null)
			{
				return second == null;
			}
			else if(second == null)
			{
				return false;
			}

			if(first == second)
			{
				return true;
			}

			if(first.Count != second.Count)
			{
				return false;
			}

			if(first.Count == 0)
			{
				return true;
			}

			return !first.Where((item, nItem) =>
			{
				      if(item == null)
				      {
					      return second[nItem] != null;
				      }

				      return !predicate(item, second[nItem]);
			      })
			      .Any();
		}
		/// <summary>
		/// Array form of the predicate overload, with Length in place of Count.
		/// </summary>
		public static bool ContentEquals<T>(this T[] first, T[] second, Func<T, T, bool> predicate)
		{
			if(first == null)
			{
				return second == null;
			}
			else if(second == null)
			{
				return false;
			}

			if(first == second)
			{
				return true;
			}

			if(first.Length != second.Length)
			{
				return false;
			}

			if(first.Length == 0)
			{
				return true;
			}

			return !first.Where((item, nItem) =>
			                    {
				                    if(item == null)
				                    {
					                    return second[nItem] != null;
				                    }

				                    return !predicate(item, second[nItem]);
			                    })
			             .Any();
		}

		public static bool ContentEquals(this IList first, IList second)
		{
			if(first == null)
			{
				return second == null;
			}
			else if(second == null)
			{
				return false;
			}

			if(first == second)
			{
				return true;
			}

			if(first.Count != second.Count)
			{
				return false;
			}

			if(first.Count == 0)
			{
				return true;
			}

			// The static object.Equals handles nulls on either side before calling the instance
			// Equals.
			for(int nItem = 0; nItem < first.Count; nItem++)
			{
				if(!Equals(second[nItem], first[nItem]))
					return false;
			}

			return true;
		}

		public static bool ContentEqualsUnordered<T>(this IList<T> first, IList<T> second)
		{
			if(first == null)
			{
				return second == null;
			}
			else if(second == null)
			{
				return false;
			}

			if(first == second)
			{
				return true;
			}

			if(first.Count != second.Count)
			{
				return false;
			}

			if(first.Count == 0)
			{
				return true;
			}

			// Except compares as sets, so multiplicities are ignored: [1,1,2] and [1,2,2] pass the
			// count check and both Except calls come back empty.
			if(first.Except(second)
			        .Any())
				return false;

			return !second.Except(first)
			              .Any();
		}

		/// <summary>
		/// For count 3 and index 2 the end is reached; with loop the index wraps to (2+1)%3 = 0,
		/// and without loop default is returned while reachedEnd is still set.
		/// </summary>
		public static T GetNext<T>(this IList<T> collection, int index, out bool reachedEnd, bool loop = true)
		{
			if(index + 1 < collection.Count)
			{
				index++;
				reachedEnd = false;
			}
			else
			{
				reachedEnd = true;
				if(!loop)
				{
					return default;
				}

				index = (index + 1) % collection.Count;
			}

			return collection[index];
		}

		/// <summary>
		/// Cached so the walk can skip object as a key once it is past the starting type.
		/// </summary>
		private static readonly Type ObjectType = typeof(object);

		/// <summary>
		/// Exact type first, then each base class, then interfaces; a match on a base or interface
		/// is stored under the original type so the next lookup hits directly, unless storeResult
		/// is false.
		/// </summary>
		public static T LookForType<T>(this IDictionary<Type, T> dictionary, Type type, bool searchInterfaces = true, bool storeResult = true) where T : class
		{
			List<Type> typeHierarchy   = new List<Type>{ type };
			bool       foundExactMatch = true;
			Type       parentType;

			Type baseType = type;
			T    result   = default;
			while(baseType != null)
			{
				// object is looked up only when it is the requested type itself, so an entry for
				// object never becomes a fallback for other types.
				if(foundExactMatch || baseType != ObjectType)
				{
					if(dictionary.TryGetValue(baseType, out result))
						break;
				}

				parentType      = baseType.BaseType;
				foundExactMatch = false;

				if(parentType != null)
				{
					typeHierarchy.Add(parentType);
					baseType = parentType;
					continue;
				}

				// Reached only after object's null BaseType ends the class chain without a match.
				if(searchInterfaces)
				{
					result = LookForInterfaces(dictionary, typeHierarchy, out _);
				}

				break;
			}

			if(storeResult && result != null && !foundExactMatch)
			{
				dictionary[type] = result;
			}

			return result;
		}

		public static T LookForInterfaces<T>(this IDictionary<Type, T> dictionary, List<Type> typeHierarchy, out Type matchedInterface)
			where T : class
		{
			matchedInterface = null;

			// Every slot starts as one shared empty list, but the loop below replaces each slot
			// before it is read.
			List<List<Type>> interfaceHierarchy = FillList<List<Type>>(new List<Type>(), typeHierarchy.Count);

			HashSet<Type>    foundTypes          = new HashSet<Type>();

			// Walking from the most-base type down, foundTypes attributes each interface to the
			// most-base class that implements it, since GetInterfaces also returns inherited ones.
			for(int hierarchyIndex = typeHierarchy.Count - 1; hierarchyIndex >= 0; hierarchyIndex--)
			{
				Type baseType = typeHierarchy[hierarchyIndex];
				List<Type> hierarchyList = new List<Type>();
				foreach(Type type in baseType.GetInterfaces())
				{
					if(foundTypes.Contains(type))
					{
						continue;
					}

					foundTypes.Add(type);
					hierarchyList.Add(type);
				}

				interfaceHierarchy[hierarchyIndex] = hierarchyList;
			}
			
			// Levels are tried from the requested type outward, so interfaces first introduced
			// nearest that type win.
			foreach(List<Type> hierarchy in interfaceHierarchy)
			{
				if(hierarchy.Count < 1)
					continue;

				List<KeyValuePair<Type, int>> rankedInterfaces = new List<KeyValuePair<Type, int>>(hierarchy.Count);

				foreach(Type lambdaType in hierarchy)
				{
					rankedInterfaces.Add(new KeyValuePair<Type, int>(lambdaType, lambdaType.GetInterfaces().Length));
				}

				// Sorting ascending then reversing tries interfaces that extend more interfaces
				// first; ties keep no defined order because List.Sort is unstable.
				rankedInterfaces.Sort((a, b) => a.Value.CompareTo(b.Value));
				rankedInterfaces.Reverse();

				foreach(KeyValuePair<Type, int> interfaceType in rankedInterfaces)
				{
					matchedInterface = interfaceType.Key;
					T result;
					if(dictionary.TryGetValue(matchedInterface, out result))
					{
						return result;
					}
				}
			}

			return default;
		}

		public static void MoveItemUp<T>(this ObservableCollection<T> collection, int index)
		{
			if(index <= 0)
			{
				return;
			}

			// Moving the previous item into index shifts the target item to index-1; an IndexOf
			// miss (-1) or index 0 returns early.
			collection.Move(index - 1, index);
		}

		public static void MoveItemDown<T>(this ObservableCollection<T> collection, int index)
		{
			if(index < 0)
			{
				return;
			}

			if(index + 1 >= collection.Count)
			{
				return;
			}

			// Moving the next item into index shifts the target to index+1; the last item, or a
			// missing one, is left in place.
			collection.Move(index + 1, index);
		}

		public static void MoveItemDown<T>(this ObservableCollection<T> collection, T item)
		{
			collection.MoveItemDown(collection.IndexOf(item));
		}

		public static void MoveItemUp<T>(this ObservableCollection<T> collection, T item)
		{
			collection.MoveItemUp(collection.IndexOf(item));
		}

		public static HashSet<TSource> ToHashSet< TSource >(IEnumerable<TSource> collection)
		{
			return new HashSet< TSource >(collection);
		}


		public static bool TryGetValueById<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, out TValue value, out TKey keyUsed) where TKey : IIdentifiable
		{
			// Linear scan comparing Identity values, so the key found can be a different instance
			// from the one passed; its value is then fetched by the dictionary's own key equality.
			keyUsed = dictionary.Keys.FirstOrDefault(k => k.Identity.Equals(key.Identity));
			value   = default;

			if(keyUsed == null)
			{
				return false;
			}

			return dictionary.TryGetValue(keyUsed, out value);
		}

		/// <summary>
		/// A plain sum, so the result does not depend on item order; a null item throws when its
		/// GetHashCode is called.
		/// </summary>
		public static int GetHashSum(this IEnumerable values)
		{
			int    hash = 0;
			foreach(object value in values)
			{
				hash += value.GetHashCode();
			}

			return hash;
		}

		public static T[] FillArray<T>(this T value, int count)
		{
			T[] arrayToReturn = new T[count];
			for(int nItem = 0; nItem < count; nItem++)
			{
				arrayToReturn[nItem] = value;
			}

			return arrayToReturn;
		}

		/// <summary>
		/// For counts of 100 or more the list is built from a filled array; for reference types
		/// every slot holds the same instance.
		/// </summary>
		public static List<T> FillList<T>(T value, int count)
		{
			List<T> toReturn;
			if(count >= 100)
			{
				return new List<T>(FillArray(value, count));
			}

			toReturn = new List<T>(count);
			for(int nItem = 0; nItem < count; nItem++)
			{
				toReturn.Add(value);
			}

			return toReturn;
		}
	}
}
