/*
 * Fixed-size slots for a compound's component expressions: the count is set at construction, unset
 * slots stay null, and enumeration walks the slots in index order.
 */
using System.Collections;

namespace FenlaVik.Lambda.Semantics
{
	public class EqComponentCollection : IEnumerable
	{
		private EqExpression[] m_arrComponents;

		public EqComponentCollection(int nComponents)
		{
			m_arrComponents = new EqExpression[nComponents];
		}

		public EqExpression this[int index]
		{
			get
			{
				return m_arrComponents[index];
			}

			set
			{
				m_arrComponents[index] = value;
			}
		}

		public int Count
		{
			get
			{
				return m_arrComponents.Length;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return m_arrComponents.GetEnumerator();
		}
	}
}
