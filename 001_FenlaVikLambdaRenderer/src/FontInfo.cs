using System;
using System.Drawing;

namespace FenlaVik.Lambda.Renderer
{	
	/// <summary>Base class for <see cref="FontInfoTw"/> and <see cref="FontInfoUtw"/></summary>
	/// <remarks>A FontInfo object holds information required to create a font
	/// handle of the desired size and style</remarks>
	public abstract class FontInfoBase
	{
		#region Members
		///<summary>Font name</summary>
		protected string		m_strName;
		///<summary>Regular, Bold, Italic, or combination thereof</summary>
		protected GdiFont.Style	m_style = GdiFont.Style.Regular;
		///<summary>If <c>true</c>, anti-aliased font will be created</summary>
		protected bool			m_fAntiAlias = false;
		#endregion

		#region Constructors
		///<summary>Constructor</summary>
		protected FontInfoBase(string strName)
		{
			m_strName = strName;
		}
		#endregion
		#region Properties
		///<summary>Name of font family</summary>
		public string Name
		{
			get {return m_strName;}
			set {m_strName = value;}
		}

		///<summary>See <see cref="GdiFont.Style">GdiFont.Style</see></summary>
		public GdiFont.Style Style
		{
			get {return m_style;}
			set {m_style = value;}
		}

		///<summary>Anti-aliasing</summary>
		/// <remarks>If <c>true</c>, anti-aliased font will be created.
		/// If <c>false</c>, aliased font will be created</remarks>
		public bool AntiAlias
		{
			get {return m_fAntiAlias;}
			set {m_fAntiAlias = value;}
		}
		#endregion

		#region Method overrides
		/// <summary>See <see cref="System.Object.GetHashCode"/></summary>
		public override int GetHashCode()
		{
			// Hash and equality cover name, style and anti-aliasing. A description used as a hash
			// key must not change afterwards, or lookups stop finding it.
			return m_strName.GetHashCode() ^ m_style.GetHashCode() ^ m_fAntiAlias.GetHashCode();
		}

		/// <summary>See <see cref="System.Object.Equals(object)"/></summary>
		public override bool Equals(object obj)
		{
			FontInfoBase fib = obj as FontInfoBase;
			if (fib == null)
				return false;
			// Names compare ordinally and case-sensitively, so "Arial" and "arial" produce
			// separate cache entries.
			if (fib.m_strName != m_strName)
				return false;
			if (fib.m_style != m_style)
				return false;
			if (fib.m_fAntiAlias.Equals(m_fAntiAlias) == false)
				return false;
			return true;
		}
		#endregion
	}

	/// <summary>This is a <see cref="FontInfoBase"/> object that includes information
	/// for font size using the <see cref="Twips"/> class (so that the size is scale-dependent) </summary>
	public class FontInfoTw : FontInfoBase
	{
		#region Members
		private Twips m_twSize;
		#endregion

		#region Constructors
		///<summary>Constructor</summary>
		public FontInfoTw(string strName) : base(strName)
		{
		}
		#endregion

		#region Properties
		///<summary>Font size using the <see cref="Twips">Twips</see> class</summary>
		public Twips Size
		{
			get {return m_twSize;}
			set {m_twSize = value;}
		}
		#endregion

		#region Method overrides
		/// <summary>See <see cref="System.Object.GetHashCode"/></summary>
		public override int GetHashCode()
		{
			// Size is mixed into the base hash, so the same face at two sizes maps to two
			// different cached fonts.
			return base.GetHashCode() ^ m_twSize.GetHashCode();
		}

		/// <summary>See <see cref="System.Object.Equals(object)"/></summary>
		public override bool Equals(object obj)
		{
			FontInfoTw fib = obj as FontInfoTw;
			if (fib == null || base.Equals(obj) == false)
				return false;
			if (fib.m_twSize != m_twSize)
				return false;
			return true;
		}
		#endregion
	}

	/// <summary>This is a <see cref="FontInfoBase"/> object that includes information
	/// for font size using the <see cref="UnscaledTw"/> class (so that the size is
	/// scale-independent)</summary>
	public class FontInfoUtw : FontInfoBase
	{
		#region Members
		private UnscaledTw m_utwSize;
		#endregion

		#region Constructors
		///<summary>Constructor</summary>
		public FontInfoUtw(string strName) : base(strName)
		{
		}

		///<summary>Constructor</summary>
		public FontInfoUtw(FontInfoUtw fontinfo) : base(fontinfo.Name)
		{
			// Every field is copied, so the new description can change without affecting the
			// source.
			m_utwSize = fontinfo.Size;
			m_style = fontinfo.Style;
			m_fAntiAlias = fontinfo.AntiAlias;
		}
		#endregion
		#region Properties
		///<summary>Font size using the  <see cref="UnscaledTw">UnscaledTw</see> class</summary>
		public UnscaledTw Size
		{
			get {return m_utwSize;}
			set {m_utwSize = value;}
		}
		#endregion

		#region Method overrides
		/// <summary>Convert into a <see cref="FontInfoTw"/> object using
		/// the supplied scale factor</summary>
		public FontInfoTw Scale(double dScaleFactor)
		{
			// Only the size is scaled, and name, style and anti-aliasing carry over. For example,
			// a factor of 2 doubles the size.
			FontInfoTw fontinfoTw = new FontInfoTw(m_strName);
			fontinfoTw.AntiAlias = AntiAlias;
			fontinfoTw.Style = Style;
			fontinfoTw.Size = Size.Scale(dScaleFactor);
			return fontinfoTw;
		}
		#endregion
	}
}
