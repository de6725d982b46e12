/*
 * A growable buffer of one Style per character position. It can grow, shrink, be restyled by span,
 * or be copied out as bytes and written back.
 */
using System.Collections;

namespace FenlaVik.Lambda.Semantics
{
	public class StyleArray
	{
        public Style this[int nIndex]
		{
			get
			{
				return (Style)m_arrStyles[nIndex];
			}

			set
			{
				m_arrStyles[nIndex] = value;
			}
		}

        /// <summary>
        /// Inserts nLen copies at the same position, shifting later entries right.
        /// </summary>
        public void InsertAt(int nPos, int nLen, Style style)
		{
			for (int i = 0; i < nLen; ++i)
				m_arrStyles.Insert(nPos, style);
		}

		public void InsertAt(int nPos, byte[] arrStyles)
		{
			for (int i = 0; i < arrStyles.Length; ++i)
				m_arrStyles.Insert(nPos + i, arrStyles[i]);
		}

		public void DeleteAt(int nPos, int nLen)
		{
			m_arrStyles.RemoveRange(nPos, nLen);
		}

		/// <summary>
		/// Positions with any exception bit are skipped. Others keep their bits outside the mask
		/// and take styleNew's bits inside it; for example, 0x13 with mask 0x0F and new 0x05 gives
		/// 0x15.
		/// </summary>
		public void ApplyStyle(int nStartPos, int nLen,
            Style mask, Style styleNew, Style exception)
		{
			for (int i = 0; i < nLen; ++i)
			{
                byte b = (byte)(Style)m_arrStyles[i + nStartPos];
				if ((b & (byte)exception) != 0) continue;
                b &= (byte)~(byte)mask;
				b |= (byte)((byte)styleNew & (byte)mask);
				m_arrStyles[i + nStartPos] = (Style)b;
			}
		}

        public void ApplyStyle(Style mask, Style styleNew, Style exception)
		{
			ApplyStyle(0, m_arrStyles.Count, mask, styleNew, exception);
		}

		public int Count
		{
			get
			{
				return m_arrStyles.Count;
			}
		}

		/// <summary>
		/// Copies the half-open range from nStart to nEnd; equal bounds give an empty array.
		/// </summary>
		public byte[] ToByteArray(int nStart, int nEnd)
		{
			byte[] arr = new byte[nEnd - nStart];
			for (int i = nStart; i < nEnd; ++i)
				arr[i - nStart] = (byte)(Style)m_arrStyles[i];
			return arr;
		}

		/// <summary>
		/// Overwrites existing entries in place without growing the buffer.
		/// </summary>
		public void FromByteArray(int nStartPos, byte[] arrSource)
		{
			for (int i = 0; i < arrSource.Length; ++i)
                m_arrStyles[i + nStartPos] = (Style)arrSource[i];
		}
 
		private ArrayList m_arrStyles = new ArrayList();
	}
}
