/*
 * An ordered run of elements whose styling, rendering and position lookup come from EqNode's child
 * recursion. A new sequence has an empty list and renders as an empty string.
 */
using System.Collections;

namespace FenlaVik.Lambda.Semantics
{
	public class EqSequence : EqExpression
	{
		public EqSequence(int nStartPos, int nEndPos)
		{
			StartPos      = nStartPos;
			EndPos        = nEndPos;
		}

		public EqElementCollection Elements
		{
			get
			{
				return m_Elements;
			}
		}

		public override IEnumerable Children
		{
			get
			{
				return m_Elements;
			}
		}

		private EqElementCollection m_Elements = new EqElementCollection();
	}
}
