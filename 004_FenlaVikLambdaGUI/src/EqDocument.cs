using System;
using System.Xml;
using System.Web; //for HTML encoding. The assembly must be linked
using System.IO;

using ns_defs = FenlaVik.Lambda.GUI;
using FenlaVik.Lambda.Semantics;

namespace FenlaVik.Lambda.GUI
{
	/// <summary>
	/// $classification$
	/// 
	/// Represents a document and its styles. An EqDocument can be in the following states:
	/// 1) ready to edit text and change styles;
	/// 2) ready to render;
	/// 3) ready to serialize into a binary form.
	/// This is automatically maintained by the object itself.
	/// 
	/// The object maintains its own UndoBuffer.
	/// 
	/// $end$
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EqDocument{
		/// <summary>
		/// The static constructor starts the parser once, before any document is parsed; the
		/// coordinator's ShutDown is what stops it.
		/// </summary>
		static EqDocument()
		{
			try {
				Parser.InitParser();
				}
			catch (Exception e) {
				ErrorUtil.ReportBug(e);
				}
			}

		/// <summary>
		/// $classification$
		/// </summary>
		private const byte CURRENT_VERSION = (byte)FormatVersion.Current;

		//---- private members
		private string m_strText;
		private FenlaVik.Lambda.Semantics.StyleArray m_arrStyles;
		private UndoBuffer m_undo = new UndoBuffer();
		private EqExpression m_eqRoot = null, m_eqError = null;
		private XmlElement m_xelRoot = null;

		private string m_strFont;
		private int m_nFontSize;

		public EqDocument()
		{
			try {
				//m_eqError = the error node
				var arrStyles = new FenlaVik.Lambda.Semantics.StyleArray();
				// The error tree is parsed from a fixed string and fully styled as an error, so it
				// can replace the root whenever parsing fails.
				var strError = "\"error\"";
				arrStyles.InsertAt(0, strError.Length, FenlaVik.Lambda.Semantics.Style.ErrorBit);
				m_eqError = Parser.Parse(strError);
				m_eqError.ApplyStyle(arrStyles);

				ResetDocument();
				}
			catch (Exception e) {
				ErrorUtil.ReportBug(e);
				}
			}


		/// <summary>
		/// $classification$
		/// 
		/// Saves as a byte array themo object's information. The object can then be deserialized from it.
		/// 
		/// $end$
		/// </summary>
		/// <returns>A byte array that captures the object's information.</returns>
		public byte[] Serialize()
		{
			try {
				MemoryStream ms = new MemoryStream();
				BinaryWriter bw = new BinaryWriter(ms);

				// Parsing first rewrites the type bits of the style array, so the saved styles
				// match the current text.
				this.EnsureParsed();

				// Two version bytes lead the stream; Deserialize reads them in this same order.
				bw.Write((byte)FormatVersion.v1);
				bw.Write((byte)FormatVersion.v2);

				//write text
				bw.Write(m_strText);

				//write styles
				bw.Write(m_arrStyles.Count);
				// The style bytes are written without their own length marker; the count written
				// just before is what lets the reader take exactly this many bytes.
				bw.Write(m_arrStyles.ToByteArray(0, m_arrStyles.Count));

				//xml data
				var strDocInfo = GetDocInfoXml().OuterXml;
				bw.Write(strDocInfo);

				bw.Flush();
				bw.Close();

				// ToArray returns only the bytes written, so the array ends with the document data.
				var arr = ms.ToArray();
				return arr;
				}
			catch (Exception e) {
				ErrorUtil.HandleUnexpected(e);
				return null;
				}
			}


		/// <summary>
		/// $classification$
		/// 
		/// Deserializes an array of raw bytes into the doc object. If the byte array does not represent
		/// a valid document, throws LaCorruptDataException or LaWrongVersionException.
		/// 
		/// $end$
		/// </summary>
		/// <param name="arrData">The data.</param>
		public void Deserialize(byte[] arrData)
		{
			try {
				MemoryStream ms = new MemoryStream(arrData);
				BinaryReader br = new BinaryReader(ms);

				//read the version
				var ver = br.ReadByte(); 
				//the "root" version
				var ver2 = br.ReadByte();

				// Only the first byte is checked against the current version; the second byte
				// alone decides whether the XML font block follows.
				if (ver > CURRENT_VERSION) {
					throw new LaWrongVersionException();
					}

				//now read the rest

				//reset
				this.ResetDocument();

				//read text
				m_strText = br.ReadString();

				//read styles
				int nStyleCount = br.ReadInt32();
				// The style array holds exactly one style per character, so a count that differs
				// from the text length means the data is corrupt.
				if (nStyleCount != m_strText.Length) {
					throw new LaCorruptDataException("nStyleCount != strText.Length");
					}
				// ResetDocument has just made a fresh, empty style array, so inserting at 0 fills
				// it in order.
				m_arrStyles.InsertAt(0, br.ReadBytes(nStyleCount));

				//clear up the undo buffer to equal the current doc
				m_undo.InitBuffer(m_strText, m_arrStyles);

				//read data after styles (if any)
				if (ver2 >= (byte)FormatVersion.v2) {
					string strDocInfo = br.ReadString();
					XmlDocument xdoc = new XmlDocument();
					// With no resolver, LoadXml does not fetch external entities or DTDs named
					// inside the stored string.
					xdoc.XmlResolver = null;
					try {
						xdoc.LoadXml(strDocInfo);
						}
					catch (Exception e) {
						throw new LaCorruptDataException(e);
						}
					// The read version is passed on as the format of the document info block.
					ParseDocInfoXml(xdoc, (FormatVersion)ver2);
				} else {
					m_strFont = "Times New Roman"; //default
					m_nFontSize = 12;
					}

				// The parse tree and rendering XML were built for the previous text, so both must
				// be rebuilt on next use.
				ClearCache();
				}
			catch (LaWrongVersionException) {
				// On any load failure the half-read state is discarded so the object is left as an
				// empty default document before the exception goes up.
				this.ResetDocument();
				throw;
				}
			catch (LaCorruptDataException) {
				this.ResetDocument();
				throw;
				}
			catch (EndOfStreamException e) {
				this.ResetDocument();
				// Data that is too short surfaces as end of stream and is reported to callers as
				// corrupt data.
				throw new LaCorruptDataException(e);
				}
			catch (IOException e) {
				this.ResetDocument();
				throw new LaCorruptDataException(e);
				}
			catch (Exception e) {
				this.ResetDocument();
				ErrorUtil.HandleUnexpected(e);
				}	
			}

		/// <summary>
		/// $classification$
		/// 
		/// Returns the root of the parse tree of the current document. Note: it's the root of the EqNode tree,
		/// not the MNode tree.
		/// 
		/// $end$
		/// </summary>
		/// <value>The root.</value>
		public EqExpression RootNode
		{
			get {
				try {
				this.EnsureParsed();
				return m_eqRoot;
				}
				catch (Exception e) {
				ErrorUtil.HandleUnexpected(e); return null;}
				}
			}

		/// <summary>
		/// $classification$
		/// 
		/// EqDocument caches its Mtree so it can quickly provide its rendering XML (which is the XML
		/// serialization of the Mtree). Should be called when the document
		/// is modified and the Mtree is discarded, because the XML needs to be updated as well.
		/// 
		/// $end$
		/// </summary>
		public System.Xml.XmlElement RootNodeXml
		{
			get {
				try {
				// The XML is cached until a text, style or font change clears it.
				if (m_xelRoot == null) {
					//ensure the XML is also present
					XmlDocument xdoc = new XmlDocument();
					string strXml = @"<mtree S='" + this.RootNode.StartPos.ToString();
					strXml += @"' E='" + this.RootNode.EndPos.ToString();
					// The font name is encoded because it goes inside a double-quoted attribute;
					// the other values are numbers.
					strXml += @"' fontName=""" + System.Web.HttpUtility.HtmlEncode(m_strFont);
					strXml += @""" fontSize='" + m_nFontSize.ToString();
					strXml += @"' >";
					strXml += this.RootNode.RenderXml();
					strXml += @"</mtree>";

					xdoc.LoadXml(strXml);
					m_xelRoot = xdoc.DocumentElement;
					}
				return m_xelRoot;
				}
				catch (Exception e){ 
					ErrorUtil.HandleUnexpected(e); 
					}
				return null;

				}
			}

		//operations on the text and styles---
		public void InsertText(string strFullText, int nPos, int nLength, Style styleNew)
		{
			try {
				//insert into text, strings
				m_strText = strFullText;
				// The caller passes the whole new text, but only the styles are updated here:
				// nLength styles are inserted at nPos, so the text must already hold the inserted
				// characters at that range.
				m_arrStyles.InsertAt(nPos, nLength, styleNew);

				//store current with undo
				m_undo.AddAction(UndoBuffer.ActionType.Insert, nPos, nLength, strFullText, m_arrStyles);
				
				//mark the tree dirty
				ClearCache();
				}
			catch (Exception e) {
				ErrorUtil.ReportBug(e);
				}
			}

		public void DeleteText(string strFullText, int nPos, int nLength)
		{
			try {
				//delete from text, strings
				m_strText = strFullText;
				// As with insert, strFullText must already lack the nLength characters at nPos so
				// text and styles keep the same length.
				m_arrStyles.DeleteAt(nPos, nLength);

				//store current with undo
				m_undo.AddAction(UndoBuffer.ActionType.Delete, nPos, nLength, strFullText, m_arrStyles);

				//mark the tree dirty
				ClearCache();
				}
			catch (Exception e) {
				ErrorUtil.ReportBug(e);
				}

			}

		public string Text
		{
			get { return m_strText; }
			}

		//undo ops---
		public bool CanUndo
		{
			get {
				try {
				return m_undo.CanUndo;
				} catch (Exception e) {
					ErrorUtil.HandleUnexpected(e);}
				return false;
				}
			}
		public bool CanRedo
		{
			get {
				try {
				return m_undo.CanRedo;
				} catch (Exception e) {
					ErrorUtil.HandleUnexpected(e);}
				return false;
				}
			}
		public int Undo()
		{
			try {
				int atPos;
				// Undo fills the existing style array in place, while the text is replaced through
				// the out parameter.
				m_undo.Undo(out m_strText, m_arrStyles, out atPos);
				ClearCache();
				return atPos;
				} catch (Exception e) {
					ErrorUtil.ReportBug(e);
					}
			// -1 means the undo failed and there is no caret position to return.
			return -1;
			}


		public int Redo()
		{
			try {
				int atPos;
				m_undo.Redo(out m_strText, m_arrStyles, out atPos);
				ClearCache();
				return atPos;
				} catch (Exception e) {
					ErrorUtil.ReportBug(e);
					}
			return -1;
			}


		/// <summary>
		/// $summary$
		/// 
		/// $classification$
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public class EqDocumentStyles
		{
			//---- private members
			private EqDocument m_doc = null;
			/// <summary>
			/// This wrapper keeps no copy; each member reads the document's live style array.
			/// </summary>
			internal EqDocumentStyles(EqDocument doc){ m_doc = doc; }

			public Style this[int nIndex] { get {
				try {
				return m_doc.m_arrStyles[nIndex];
				} catch (Exception e) {
					ErrorUtil.ReportBug(e);
					}
				// On failure a zero style is returned rather than an exception.
				return 0;
				}}
			public int Count { get {
				try {
				return m_doc.m_arrStyles.Count;
				} catch (Exception e) {
					ErrorUtil.ReportBug(e);
					}
				// -1 marks a failed read and is never a valid count.
				return -1;
				}}

			public void ApplyStyle(int nStartPos, int nLen, Style mask, Style styleNew, Style exception)
			{
				try {
				//given an array of of styles, sets the given range to a new style.
				m_doc.m_arrStyles.ApplyStyle(nStartPos, nLen, mask, styleNew, exception);

				//store current with undo
				m_doc.m_undo.AddAction(UndoBuffer.ActionType.StyleChange, nStartPos, nLen, m_doc.m_strText, m_doc.m_arrStyles);
				m_doc.ClearCache();
				} catch (Exception e) {
					ErrorUtil.ReportBug(e);
					}
				}

			public byte[] ToByteArray(int nStart, int nEnd)
			{
				try {
				return m_doc.m_arrStyles.ToByteArray(nStart, nEnd);
				} catch (Exception e) {
					ErrorUtil.ReportBug(e);
					}
				return null;
				}

			public void Update()
			{
				try {
				//ensures the doc's styles are all updated
				m_doc.EnsureParsed();
				} catch (Exception e) {
					ErrorUtil.ReportBug(e);
					}
				}

			}
		public EqDocumentStyles Styles {
			get {
				try {
				return new EqDocumentStyles(this);
				} catch (Exception e) {
					ErrorUtil.ReportBug(e);
					}
				return null;
				}
				
			}


		//--- font
		public string FontName {
			get { return m_strFont; }
			// Changing the font makes the cached rendering XML stale, but the parse tree stays
			// valid.
			set { m_strFont = value; m_xelRoot = null; }
			}

		public int FontSize {
			get { return m_nFontSize;}
			set { m_nFontSize = value; m_xelRoot = null; }
			}

		#region implementation details
		//------------ Current version used for writing.
		private enum FormatVersion : byte{
			//v1 = the original serialization involving only strText and styles --DEPRECATED
			v1 = 1,
			//v2 = v1 + the XML document info (m_strFont, m_nFontSize)
			v2 = 2,
			//-------------
			Current = 2
			}

		/// <summary>
		/// Builds the parse tree only when it is missing, then rewrites the type bits of the styles
		/// from it.
		/// </summary>
		private void EnsureParsed()
		{
			//if tree is current and styles all set, do not recompute
			if (m_eqRoot != null) return;

			//bug, ensure it's cleared
			m_xelRoot = null;
			
			//parse the text into the root node
			m_eqRoot = Parser.Parse(m_strText);

			//first, "remove" any bits left over from the old parse tree; a character the user
			//styled (CustomBit) keeps only its bold/italic
			m_arrStyles.ApplyStyle(
				~(Style.BoldBit | Style.ItalicBit | Style.CustomBit),
				0,
				0);
			m_arrStyles.ApplyStyle(Style.AllBits, 0, Style.CustomBit);

			// If parsing gives no tree at all, every character is marked as an error and the
			// shared error tree built in the constructor is used as the root.
			if (m_eqRoot != null) {
				//apply new styles on top of this stripped-down array
				m_eqRoot.ApplyStyle(m_arrStyles);
				}
			else {
				/* the parser did encounter an error: it couldn't even come up with the error tree, perhaps
				   because of a malformed construct. Clean up and use a static root - an error default tree 
				   of the same length instead */

				for (int z = 0; z < m_arrStyles.Count; z++) {
					this.m_arrStyles[z] = Style.ErrorBit;
					}
				m_eqRoot = m_eqError;
				}
			}

		/// <summary>
		/// Clearing the tree is enough to force a new parse, and the XML is cleared with it because
		/// it is built from the tree.
		/// </summary>
		private void ClearCache()
		{
			m_eqRoot = null;
			m_xelRoot = null;
			}

		private void ResetDocument()
		{
			//default parameters
			m_strText = "";
			m_arrStyles = new FenlaVik.Lambda.Semantics.StyleArray();
			// The undo buffer is reset to the empty text so undo cannot go back to a previous
			// document.
			m_undo.InitBuffer(m_strText, m_arrStyles);
			// A new or reset document takes its font from the stored defaults; only a v1 load
			// overrides them with fixed values.
			m_strFont = RegConfig.EqDefaults_FontName;
			m_nFontSize = RegConfig.EqDefaults_FontSize;
			ClearCache();
			}

		private XmlDocument GetDocInfoXml()
		{
			XmlDocument xdocRet = new XmlDocument();
			xdocRet.AppendChild(xdocRet.CreateXmlDeclaration("1.0", null, null));

			XmlElement pxe = xdocRet.CreateElement("EqDocInfo");
			xdocRet.AppendChild(pxe);

			XmlAttribute pxa = xdocRet.CreateAttribute("fontName");
			pxa.Value = m_strFont;
			pxe.Attributes.Append(pxa);
			pxa = xdocRet.CreateAttribute("fontSize");
			pxa.Value = m_nFontSize.ToString();
			pxe.Attributes.Append(pxa);

			return xdocRet;
			}

		private void ParseDocInfoXml(XmlDocument xdoc, FormatVersion version)
		{
			XmlElement pxe = xdoc.DocumentElement;
			// Only the root name is checked; missing attributes leave the current font values as
			// they are.
			if (pxe.Name != "EqDocInfo") {
				throw new LaCorruptDataException("Incorrect XML root name: " + pxe.Name);
				}

			XmlAttribute pxa;
			pxa = pxe.Attributes["fontName"];
			if (pxa != null) m_strFont = pxa.Value;
			
			pxa = pxe.Attributes["fontSize"];
			if (pxa != null) {
				try {
					m_nFontSize = Int32.Parse(pxa.Value);
					}
				catch (Exception e) {
					// A non-numeric size is reported as corrupt data, the same as other bad input.
					throw new LaCorruptDataException(e);
					}
				}
			}
		#endregion



		}
	}
