using System;
using GdiPlus = System.Drawing.Drawing2D;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>Cells of a table by [row, column], and its size</summary>
	public interface ITableCells
	{
		MExpression this[int nRow, int nCol] {get; set;}
		int RowCount {get;}
		int ColumnCount {get;}
	}

	/// <summary>The cells of one row</summary>
	public interface ITableRows
	{
		System.Collections.IEnumerable this[int nRow] {get;}
	}

	/// <summary>The cells of one column</summary>
	public interface ITableColumns
	{
		System.Collections.IEnumerable this[int nCol] {get;}
	}

	/// <summary>
	/// Lays out a rectangular grid of cell expressions; cells are addressed as [row, column] and
	/// the grid size is fixed when the table is built.
	/// </summary>
	public class MTable : MElement, ITableCells, ITableRows, ITableColumns
	{
		private MExpression[,] m_arr2Cells;
		private TableType m_type;

		public MTable(MTree treeEq, TableType type, int nRows, int nCols) : base(treeEq)
		{
			m_type = type;
			// Every slot starts as null, so each cell must be filled through Cells before
			// CalcLayout runs.
			m_arr2Cells = new MExpression[nRows,nCols];
		}

		public enum TableType : int
		{
			Matrix,
			Lines
		}

		//***************  Table access functions ************************
		#region Table access functions 

		//**************** Table cell access functions ***********************
	    #region ITableCells

		public ITableCells Cells
		{
			// The table is its own ITableCells, so callers index cells without a separate wrapper
			// object.
			get { return this; }
		}

		private ITableRows Rows
		{
			get { return (ITableRows)this; }
		}

		private ITableColumns Columns
		{
			get { return (ITableColumns)this; }
		}

		#endregion

		//****************** Row enumerator *****************
		#region class Row
        class Row : System.Collections.IEnumerable
        {
            /// <summary>
            /// Reads cells through the interface, so the row always sees the table's current
            /// contents.
            /// </summary>
            ITableCells m_cells = null;
            int m_nRow = -1;//row index

            public Row(int nRow, ITableCells cells)
            {
                m_nRow = nRow;
                m_cells = cells;
            }

            //IEnumerable implementation
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // Each enumeration gets a fresh enumerator, so several walks over the same row do
                // not disturb one another.
                return new RowEnumerator(this);
            }

            //inner class
            private class RowEnumerator : System.Collections.IEnumerator
            {
                private Row m_row = null;
                private int m_nCurrent = -1; //column index

                public RowEnumerator(Row row)
                {
                    m_row = row;
                }

                //IEnumerator implementation
                public object Current
                {
                    get
                    {
                        // Before the first MoveNext or after the last column there is no current
                        // cell, as IEnumerator requires.
                        if (m_nCurrent < 0 || m_nCurrent >= m_row.m_cells.ColumnCount)
                            throw new InvalidOperationException();
                        return m_row.m_cells[m_row.m_nRow, m_nCurrent];
                    }
                }

                public bool MoveNext()
                {
                    m_nCurrent++;
                    // The column count is read on every step instead of being cached when the
                    // enumerator is made.
                    if (m_nCurrent >= m_row.m_cells.ColumnCount)
                        return false;
                    return true;
                }

                public void Reset()
                {
                    // Back to before the first column; MoveNext must be called again before
                    // Current is valid.
                    m_nCurrent = -1;
                }
            }//class RowEnumerator
        }//class Row
		#endregion

		//**************** Column enumerator ******************
		#region class Column
        class Column : System.Collections.IEnumerable
        {
            ITableCells m_cells = null;
            int m_nCol = -1;

            public Column(int nCol, ITableCells cells)
            {
                m_nCol = nCol;
                m_cells = cells;
            }

            //IEnumerable implementation
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // Same pattern as Row, but it walks down one column, so the index advances over
                // rows.
                return new ColumnEnumerator(this);
            }

            //inner class
            private class ColumnEnumerator : System.Collections.IEnumerator
            {
                private Column m_col = null;
                private int m_nCurrent = -1; //row index

                public ColumnEnumerator(Column col)
                {
                    m_col = col;
                }

                //IEnumerator implementation
                public object Current
                {
                    get
                    {
                        // Only row indices from 0 to RowCount - 1 are valid; anything else means
                        // the walk has not started or has ended.
                        if (m_nCurrent < 0 || m_nCurrent >= m_col.m_cells.RowCount)
                            throw new InvalidOperationException();
                        return m_col.m_cells[m_nCurrent, m_col.m_nCol];
                    }
                }

                public bool MoveNext()
                {
                    m_nCurrent++;
                    if (m_nCurrent >= m_col.m_cells.RowCount)
                        return false;
                    return true;
                }

                public void Reset()
                {
                    m_nCurrent = -1;
                }
            }//class ColumnEnumerator
        }//class Column
		#endregion

        #endregion
 
		//********************** MElement methods ***************************
		#region MElement overrides
        //Hierarchy
        //--------
		/// <summary>
		/// MElement's method override
		/// </summary>
		public override System.Collections.IEnumerable Children
		{
			get
			{
				// A rectangular array enumerates in row-major order, so children come row by row,
				// left to right.
				return m_arr2Cells;
			}
		}
		//Lay Out
		//----------
		/// <summary>
		/// MElement's method override
		/// </summary>
		public override void CalcLayout(LayoutContext lcontext)
		{
			// The table lays out its cells relative to its own origin; the parent places it
			// afterwards.
			Position = new PointTw(0, 0);

			//iterate over the children to get dimensions
			MNode mnode;
			// Every cell is measured first, because row heights and column widths depend on all
			// the cells.
			foreach (MExpression mexCell in m_arr2Cells)
			{
				mnode = mexCell;
				mnode.CalcLayout(lcontext);
				mnode.IsBlackBoxMode = true;
				//do we really need to enter the black box mode inside tables?
			}

			//distance from the base line to the centre line
			Twips twBaseToCentre = lcontext.Scale(c_utwBaseToCentre);
			//left margin of the "black box"
			Twips twLeftMargin = lcontext.Scale(c_utwMarginX);
			//margin around the whole table
			Twips twMarginY = lcontext.Scale(c_utwMarginY);
			//margin around rows
			Twips twMarginYRows = lcontext.Scale(MTextChar.DefHeight);
			//margin around columns
			Twips twMarginXCols = lcontext.Scale(new UnscaledTw(5 * Twips.Pixel));

			//line spacing if it's a table of lines
			Twips twLineSpacing = (Twips)(2.5 * (double)lcontext.Scale(MTextChar.DefHeight));

			Twips dDescent = 0;
			double dRowDescent;
			//left boundary of the current column
			double dLeftCell = twLeftMargin;
			//upper boundary of the current row
			double dTopCell  = twMarginY;
			int nRow, nCol;
			//set rows' y positions
			dRowDescent = 0;
			for (nRow = 0; nRow < Cells.RowCount; nRow++)
			{
				// AlignRowY places one row and returns its lower edge; dRowDescent is carried in
				// as a relative value so that lines in a Lines table keep a fixed spacing.
				dTopCell = AlignRowY(Rows[nRow], dTopCell, dRowDescent, out dDescent);
				//move to the bottom boundary of the current row
				dTopCell += twMarginYRows;
				//compute the relative descent (avoiding the indefinite addition)
				dRowDescent = dDescent + twLineSpacing - dTopCell;
			}
			//set columns' x positions
			dLeftCell = twLeftMargin;
			for (nCol = 0; nCol < Cells.ColumnCount; nCol++)
			{
				// Lines tables align cells to the left and matrices centre them, each column at
				// the running left edge.
				dLeftCell = AlignColumnX(Columns[nCol], dLeftCell, m_type == TableType.Lines ? MNode.AlignX.Left : MNode.AlignX.Centre);
				//move to the right ("forward") boundary of the current column
				dLeftCell += twMarginXCols;
			}

			//store the dimensions of the "black box" -- without the surrounding margins
			m_metrics.BlackBox = new RectTw(twLeftMargin, twMarginY,
				dLeftCell - twMarginXCols - twLeftMargin,
				dTopCell - twMarginYRows - twMarginY);

			//compute the total cell size (black box + margins)
			m_metrics.Cell = new SizeTw(dLeftCell - twMarginXCols + twLeftMargin,
				dTopCell - twMarginYRows + twMarginY);

			//compute the final descent - a single row keeps the descent of its row,
			//several rows are centred against the base line
			if (Cells.RowCount == 1)
				m_metrics.Descent = m_metrics.Cell.Height - dDescent;
			else
				m_metrics.Descent = (m_metrics.Cell.Height / 2) - twBaseToCentre;

			// This is set only after the metrics are stored, so a failure part way through leaves
			// the layout marked invalid.
			m_fLayoutOk = true;
		}
		#endregion

		//******* support for ITableCells, ITableRows, ITableColumns *****
		#region ITableCells
		MExpression ITableCells.this[int nRow, int nCol]
		{
			// No bounds check here; out-of-range indices throw IndexOutOfRangeException from the
			// array.
			get { return m_arr2Cells[nRow,nCol]; }
			set { m_arr2Cells[nRow,nCol] = value; }
		}

		int ITableCells.RowCount
		{
			// Dimension 0 is rows and dimension 1 is columns, matching the [nRows, nCols]
			// allocation.
			get { return m_arr2Cells.GetLength(0); }
		}

		int ITableCells.ColumnCount
		{
			get { return m_arr2Cells.GetLength(1); }
		}
		#endregion

		#region ITableRows
		System.Collections.IEnumerable ITableRows.this[int nRow]
		{
			// A new lightweight view is made on each access; it holds no copy of the cells.
			get { return new Row(nRow, Cells); }
		}
		#endregion

		#region ITableColumns
		System.Collections.IEnumerable ITableColumns.this[int nCol]
		{
			get { return new Column(nCol, Cells); }
		}
		#endregion
    }//class MTable
}//namespace
