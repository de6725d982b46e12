/*
 * A table row whose children are its cells. It has no XML element of its own, so it renders as its
 * cells' concatenated output.
 */
using System.Collections;

namespace FenlaVik.Lambda.Semantics
{
	public class EqTableRow : EqNode
	{
		public EqTableRow(int nStartPos, int nEndPos)
		{
			StartPos      = nStartPos;
			EndPos        = nEndPos;
		}

		public EqTableCellCollection Cells
		{
			get
			{
				return m_Cells;
			}
		}

		public override IEnumerable Children
		{
			get
			{
				return m_Cells;
			}
		}

		private EqTableCellCollection m_Cells = new EqTableCellCollection();
	}
}
