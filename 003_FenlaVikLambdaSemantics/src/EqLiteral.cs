/*
 * A plain text run. ApplyStyle marks its letters, digits and commas as text, adds its default
 * style where no custom style is set, and snapshots its span's styles. RenderXml then emits one
 * element per character from that snapshot, so ApplyStyle must run first.
 */
namespace FenlaVik.Lambda.Semantics
{
	public class EqLiteral : EqElement
	{
		public EqLiteral(string strText, int nStartPos, int nEndPos)
		{
			m_strText     = strText;
			StartPos      = nStartPos;
			EndPos        = nEndPos;
		}

		public string Text
		{
			get
			{
				return m_strText;
			}

			set
			{
				m_strText = value;
			}
		}

		public Style DefaultStyle
		{
			get
			{
				return m_styleDefault;
			}

			set
			{
				m_styleDefault = value;
			}
		}

		public override void ApplyStyle(StyleArray arrStyles)
		{
			Style nNewStyle = m_styleDefault;
			// Text recognised by SymbolData.IsMathFunc gets Style.None instead of the italic
			// default, though TextBit is still set.
			if (SymbolData.IsMathFunc(m_strText))
				nNewStyle = Style.None;
			// char is text if digit or alrabetic character or a comma.
			for (int i = 0; i < m_strText.Length; ++i)
			{
				int nPos = i + StartPos;
				if (IsCharText(m_strText[i]))
				{
                    arrStyles[nPos] |= Style.TextBit;
					// A position that already carries CustomBit keeps its style bits, apart from
					// the added TextBit.
					if ((arrStyles[nPos] & Style.CustomBit) == 0)
                        arrStyles[nPos] |= nNewStyle;
				}
			}
			m_arrStyles = arrStyles.ToByteArray(StartPos, EndPos);
		}

		public override string RenderXml()
		{
			string strBuf = "";
			for (int i = 0; i < m_strText.Length; ++i)
			{
				// The tag is "c", plus "b" for bold and "i" for italic, so a bold italic character
				// renders as <cbi ...>.
				string strXmlTag = "c";
				Style sy = (Style)m_arrStyles[i];
				if ((sy & Style.BoldText) == Style.BoldText)
					strXmlTag += "b";
				if ((sy & Style.ItalicText) == Style.ItalicText)
					strXmlTag += "i";
				strBuf += "<" + strXmlTag + " ";
				strBuf += SymbolData.FormatRangeXml(i + StartPos, i + StartPos + 1);
				strBuf += ">";
				strBuf += EncodeChar(m_strText[i]);
				strBuf += "</" + strXmlTag + ">";
			}
			return strBuf;
		}

		// prepare literals specially to allow it be edited
		private string EncodeChar(char c)
		{
			// Letters and digits stay as they are, and CR and LF both give "20". Any other
			// character gives its code unit in hex; for example, ',' gives "2C".
			if (char.IsLetterOrDigit(c))
				return c.ToString();
			switch (c)
			{
				case '\r':
				case '\n':
					return "20";
			}
			ushort us = (ushort)c;
			return us.ToString("X2");
		}

		private bool IsCharText(char c)
		{
			if (char.IsLetterOrDigit(c)) return true;
			switch (c)
			{
				case ',': return true;
			}
			return false;
		}

		private string m_strText;
		private byte[] m_arrStyles;
		private Style m_styleDefault = Style.ItalicBit;
	}
}
