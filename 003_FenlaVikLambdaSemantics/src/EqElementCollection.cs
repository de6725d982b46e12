/*
 * Typed list of EqElement over CollectionBase, used for a sequence's elements. Add returns the new
 * index, and the getter casts each stored item back to EqElement.
 */
using System.Collections;

namespace FenlaVik.Lambda.Semantics
{
	public class EqElementCollection : CollectionBase
	{
		public EqElement this[int index]
		{
			get
			{
				return (EqElement)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(EqElement value)
		{
			return List.Add(value);
		}

		public int IndexOf(EqElement value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, EqElement value)
		{
			List.Insert(index, value);
		}

		public void Remove(EqElement value)
		{
			List.Remove(value);
		}

		public bool Contains(EqElement value)
		{
			return List.Contains(value);
		}
	}
}
