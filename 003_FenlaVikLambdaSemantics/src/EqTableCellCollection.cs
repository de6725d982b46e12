/*
 * Typed list of EqTableCell over CollectionBase for a row's cells. Add appends and returns the new
 * index, Insert shifts later cells right, and the getter casts stored items back.
 */
using System.Collections;

namespace FenlaVik.Lambda.Semantics
{
	public class EqTableCellCollection : CollectionBase
	{
		public EqTableCell this[int index]
		{
			get
			{
				return (EqTableCell)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(EqTableCell value)
		{
			return List.Add(value);
		}

		public int IndexOf(EqTableCell value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, EqTableCell value)
		{
			List.Insert(index, value);
		}

		public void Remove(EqTableCell value)
		{
			List.Remove(value);
		}

		public bool Contains(EqTableCell value)
		{
			return List.Contains(value);
		}
	}
}
