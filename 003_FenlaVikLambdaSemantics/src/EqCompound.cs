/*
 * A compound element whose expected component count, XML template and extra text style come from
 * SymbolData by its type. Styling covers the expected components, then any surplus span, then the
 * keyword. Rendering fills the type's template, and position lookup checks the keyword span first.
 */
using System;
using System.Collections;
using System.Text;

namespace FenlaVik.Lambda.Semantics
{
	public class EqCompound : EqElement
	{
		public EqCompound(CompoundType type, int nStartPos, int nEndPos, int nComponents)
		{
			m_type = type;
			StartPos = nStartPos;
			EndPos   = nEndPos;
			m_Components = new EqComponentCollection(nComponents);
		}

		public CompoundType Type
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

		public int KeywordLen
		{
			get
			{
				return m_nKeywordLen;
			}

			set
			{
				m_nKeywordLen = value;
			}
		}

		public EqComponentCollection Components
		{
			get
			{
				return m_Components;
			}
		}

		public override IEnumerable Children
		{
			get
			{
				return m_Components;
			}
		}

		public override void ApplyStyle(StyleArray arrStyles)
		{
			int nNum = SymbolData.GetNumComponents(Type);
			// if extra text style, change default style
			int nStyle = SymbolData.GetCompoundTextStyle(this);
			// Components[0] is read only when a text style exists. The new default takes effect
			// when the literal runs its own ApplyStyle below.
			if (nStyle >= 0 && Components[0] is EqLiteral)
			{
				((EqLiteral)Components[0]).DefaultStyle = (Style)nStyle;
			}
			// apply style to components
			for (int i = 0; i < nNum; ++i) Components[i].ApplyStyle(arrStyles);
			// Surplus components get no styling of their own. Instead, the span from component
			// nNum-1's end to the last component's end is set wholly to 0x40; for example, ends 10
			// and 15 give positions 10 to 14.
			if (Components.Count > nNum)
				arrStyles.ApplyStyle(Components[nNum-1].EndPos,
					Components[Components.Count-1].EndPos - Components[nNum-1].EndPos,
					(Style)0xFF, (Style)0x40, 0);
			// This runs last, so the full byte written over the keyword span overrides anything
			// set above.
			arrStyles.ApplyStyle(StartPos, KeywordLen, (Style)0xFF, (Style)0x10,
				0);
		}

		public override string RenderXml()
		{
			int nNum = SymbolData.GetNumComponents(Type);
			string[] strComponents = new string[nNum];
			StringBuilder sb = new StringBuilder();
			// Each "@i" in the template becomes component i's range XML, and AppendFormat then
			// puts rendered component i at {i}. Components past nNum are not rendered.
			string strTemplate = SymbolData.GetCompoundXml(this);
			for (int i = 0; i < nNum; ++i)
			{
				strComponents[i] = Components[i].RenderXml();
				strTemplate = strTemplate.Replace("@" + i.ToString(),
					SymbolData.FormatRangeXml(Components[i]));
			}
			sb.AppendFormat(strTemplate, strComponents);
			return sb.ToString();
		}

		public override EqNode FindNodeByPosition(int nCharPos)
		{
			if (nCharPos >= StartPos && nCharPos < StartPos + m_nKeywordLen)
				return this;
			return base.FindNodeByPosition(nCharPos);
		}

		private CompoundType m_type;
		private EqComponentCollection m_Components;
		private int m_nKeywordLen = 0;
	}
}
