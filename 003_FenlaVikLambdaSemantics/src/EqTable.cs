/*
 * A table element made of rows of cells. Rendering first pads ragged rows, then emits a table
 * element carrying the row and column counts, the type (Matrix unless set) and the table's range
 * around the rows' output.
 */
using System;
using System.Collections;

namespace FenlaVik.Lambda.Semantics
{
	public class EqTable : EqElement
	{
		public EqTable(int nStartPos, int nEndPos)
		{
			StartPos      = nStartPos;
			EndPos        = nEndPos;
		}

		public EqTableRowCollection Rows
		{
			get
			{
				return m_Rows;
			}
		}

		public EqTableType Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		public override IEnumerable Children
		{
			get
			{
				return m_Rows;
			}
		}

		public override string RenderXml()
		{
			string strBuf;
			// must augment table
			int nCols = AugmentTable();
			strBuf = "<table ";
			strBuf += "Rows='" + m_Rows.Count + "' ";
			strBuf += "Cols='" + nCols + "' ";
			strBuf += "Type='" + m_type + "' ";
			strBuf += SymbolData.FormatRangeXml(this);
			strBuf += " >" + base.RenderXml() + "</table>";
			return strBuf;
		}

		/// <summary>
		/// Padding happens in place, so the added empty cells stay in the tree. For example, rows
		/// of 3 and 1 cells give 3 columns, and the second row gains two cells at its EndPos.
		/// </summary>
		public int AugmentTable()
		{
			int nCols = 0;
			foreach (EqTableRow r in Rows)
				if (nCols < r.Cells.Count) nCols = r.Cells.Count;

			foreach (EqTableRow r in Rows)
				for (int n = r.Cells.Count; n < nCols; ++n)
					r.Cells.Add(new EqTableCell(r.EndPos, r.EndPos));

			return nCols;
		}

		private EqTableRowCollection m_Rows = new EqTableRowCollection();
		private EqTableType m_type = EqTableType.Matrix;
	}
}
