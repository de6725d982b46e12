/*
 * A single symbol element whose XML comes from SymbolData and whose whole span is restyled.
 */
using System;

namespace FenlaVik.Lambda.Semantics
{
	public class EqSymbol : EqElement
	{
        public EqSymbol(SymbolType type, int nStartPos, int nEndPos)
		{
			m_type        = type;
			StartPos      = nStartPos;
			EndPos        = nEndPos;
		}

		public SymbolType Type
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

		public int SymbolID
		{
			get
			{
				return SymbolData.GetSymbolID(this);
			}
		}

		public override void ApplyStyle(StyleArray arrStyles)
		{
			Style sy = Style.Symbol;
			// Error and Unknown symbols get ErrorBit instead of Style.Symbol. Mask 0xFF replaces
			// each position's whole byte, and with no exception bits set, no position is skipped.
			if (Type == SymbolType.Error || Type == SymbolType.Unknown)
				sy = Style.ErrorBit;
			arrStyles.ApplyStyle(StartPos, EndPos - StartPos, (Style)0xFF, sy, 0);
		}

		public override string RenderXml()
		{
			return SymbolData.GetSymbolXml(this);
		}

		private SymbolType m_type;
	}
}
