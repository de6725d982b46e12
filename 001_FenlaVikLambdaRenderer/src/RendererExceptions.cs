using System;
using System.Xml;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>
	/// This class is the base class for all of the exceptions 
	/// that can be thrown by the LaRenderer DLL.
	/// </summary>
	/// <remarks>This is an abstract class, with no constructors
	/// that access m_strMessage.  It is the obligation of the derived
	/// class to ensure that m_strMessage is properly constructed.</remarks>
	public abstract class RendererException : Exception
	{
		/// <summary>String containing the exception message</summary>
		protected string m_strMessage = "";

		#region Constructors
		///<summary>No-parameter constructor</summary>
		protected RendererException(){}
		///<summary>One-parameter constructor</summary>
		protected RendererException(Exception inner) : base("", inner){}
		///<summary>One-parameter constructor</summary>
		protected RendererException(String error) : base(error) {}
		///<summary>Two-parameter constructor</summary>
		protected RendererException(String error, Exception inner) : base(error, inner) {}
		#endregion

		#region Message
		///<summary>See <see cref="System.Exception">System.Exception</see></summary>
		public override string Message
		{
			// Message returns only m_strMessage, so text passed to the base constructors never
			// appears here. With the inner-exception constructors it stays empty and the detail is
			// in InnerException.
			get {return m_strMessage;}
		}
		#endregion
	}

	///<summary>See <see cref="RendererException">RendererException</see></summary>
	public class GdiException : RendererException
	{
		///<summary>Constructor</summary>
		public GdiException(string strFunction)
		{
			// GetLastError is read first, before any other Win32 call in this constructor can
			// overwrite the thread's last-error value.
			int nCode = Win32.Kernel.GetLastError();
			m_strMessage = "Unexpected Win32 error calling " + strFunction;
			m_strMessage += "\nGetLastError() returned " + nCode.ToString();
		}
	}

	///<summary>See <see cref="RendererException">RendererException</see></summary>
	public class FontException : RendererException
	{
		private string m_strFontName;
		///<summary>Constructor</summary>
		public FontException(string strFontName) : base(new GdiException("CreateFontIndirect"))
		{
			// The base call builds a GdiException before this body runs, so the inner exception
			// captures the last error from the failed CreateFontIndirect.
			m_strFontName = strFontName;
			m_strMessage = "The requested font (" + strFontName;
			m_strMessage += ") could not be created";
		}
		///<summary>Name of the font that could not be created</summary>
		public string FontName {get{return m_strFontName;}}
	}

	///<summary>See <see cref="RendererException">RendererException</see></summary>
	public class UnknownGlyphException : RendererException
	{
		///<summary>Constructor</summary>
		public UnknownGlyphException(string strSymbol)
		{
			m_strMessage = "The following character code could";
			m_strMessage += " not be found in the glyph map: ";
			m_strMessage += strSymbol;
		}
	}

	///<summary>See <see cref="RendererException">RendererException</see></summary>
	public class GlyphMapException : RendererException
	{
		///<summary>Outer exception constructor</summary>
		public GlyphMapException(Exception exInner) : base(exInner){}
		///<summary>Inner exception constructor</summary>
		public GlyphMapException(XmlNode xnode)
		{
			// Only the node's name is reported, so xnode must not be null.
			m_strMessage = "Corrupt or unexpected node in the";
			m_strMessage += " config file: " + xnode.Name;
		}
	}

	///<summary>See <see cref="RendererException">RendererException</see></summary>
	public class LoadXmlException : RendererException
	{
		///<summary>Outer exception constructor</summary>
		public LoadXmlException(Exception exInner) : base(exInner){}
		///<summary>Inner exception constructor</summary>
		public LoadXmlException(XmlNode xnode)
		{
			m_strMessage = "Corrupt or unexpected node in the";
			m_strMessage += " supplied XML: " + xnode.Name;
		}
	}
}
