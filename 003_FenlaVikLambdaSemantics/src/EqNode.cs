/*
 * Base of the equation tree: every node has a character span, which defaults to -1, and optional
 * children. The default styling and rendering recurse through the children in order and
 * concatenate their XML. A node whose Children is null is a leaf.
 */
using System.Collections;

namespace FenlaVik.Lambda.Semantics
{
	public abstract class EqNode
	{
		public int StartPos
		{
			get
			{
				return m_nStartPos;
			}

			set
			{
				m_nStartPos = value;
			}
		}

		public int EndPos
		{
			get
			{
				return m_nEndPos;
			}
			set
			{
				m_nEndPos = value;
			}
		}

		public virtual IEnumerable Children
		{
			get
			{
				return null;
			}
		}

		public virtual void ApplyStyle(StyleArray arrStyles)
		{
			if (Children != null)
			{
				foreach (EqNode e in Children)
					e.ApplyStyle(arrStyles);
			}
		}

		public virtual string RenderXml()
		{
			string strBuf = "";
			if (Children != null)
			{
				foreach (EqNode e in Children)
					strBuf += e.RenderXml();
			}
			return strBuf;
		}

		/// <summary>
		/// Leaves match on a half-open span, so a leaf spanning 3..5 matches 3 and 4 but not 5.
		/// Inner nodes return the first matching child and never themselves.
		/// </summary>
		public virtual EqNode FindNodeByPosition(int nCharPos)
		{
			EqNode node = null;
			if (Children == null)
			{
				if (StartPos <= nCharPos && EndPos > nCharPos)
					return this;
				else return null;
			}
			else
			{
				foreach (EqNode e in Children)
				{
					node = e.FindNodeByPosition(nCharPos);
					if (node != null) break;
				}
				return node;
			}
		}

		private int m_nStartPos = -1;
		private int m_nEndPos = -1;
	}
}
