/*
 * Typed list of EqTableRow over CollectionBase holding a table's rows in order. Its Count gives
 * the table's Rows attribute, Add returns the new index, and the getter casts stored items back.
 */
using System.Collections;

namespace FenlaVik.Lambda.Semantics
{
	public class EqTableRowCollection : CollectionBase
	{
		public EqTableRow this[int index]
		{
			get
			{
				return (EqTableRow)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(EqTableRow value)
		{
			return List.Add(value);
		}

		public int IndexOf(EqTableRow value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, EqTableRow value)
		{
			List.Insert(index, value);
		}

		public void Remove(EqTableRow value)
		{
			List.Remove(value);
		}

		public bool Contains(EqTableRow value)
		{
			return List.Contains(value);
		}
	}
}
