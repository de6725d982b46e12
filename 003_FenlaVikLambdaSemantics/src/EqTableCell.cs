/*
 * A table cell holding a sequence of elements, rendered as a cell element that wraps its range
 * around the elements' XML.
 */
namespace FenlaVik.Lambda.Semantics
{
	public class EqTableCell : EqSequence
	{
		public EqTableCell(int nStartPos, int nEndPos) : base(nStartPos, nEndPos)
		{
			StartPos      = nStartPos;
			EndPos        = nEndPos;
		}

		public override string RenderXml()
		{
			return "<cell "
				+ SymbolData.FormatRangeXml(this)
				+ ">" + base.RenderXml() + "</cell>";
		}
	}
}
