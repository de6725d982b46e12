using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FenlaVik.Lambda.Renderer;
using FenlaVik.Lambda.Semantics;

namespace FenlaVik.Lambda.GUI
{
	/// <summary>
	/// $summary$
	/// 
	/// $classification$
	/// </summary>
	[GuidAttribute("AE77EE64-9AF3-4be1-9DF8-7081DEE04E3E")]//forward compatibility
	public class EquationCoordinator : IEqCoordinator
	{

		/// <summary>
		/// $classification$
		/// 
		/// Shuts down the parser.
		/// </summary>
		public void ShutDown()
		{
			try {
				//to prevent memory-leak, we don't do this in our constructor
				Parser.TerminateParser();
				}
			catch (Exception e) {
				ErrorUtil.ReportBug(e);
				}

			}

		/// <summary>
		/// $classification$
		/// 
		/// Saves the current storage as a byte array. It can be later loaded from storage via
		/// <see cref="Deserialize"/>. 
		/// 
		/// $end$
		/// </summary>
		/// <returns>An array of bytes that can be doled out to the user in various ways.</returns>
		/// <remarks>The resulting byte array contains not only the text and all the styles, but also
		/// the font information. There is no way
		/// to export only plain text. It it optionally the responsibility of the client to export the
		/// text into a string.</remarks>
		/// <seealso cref="Deserialize"/>
		public byte[] Serialize()
		{
			//goes via coordinator

			return m_doc.Serialize();
			}
		/// <summary>
		/// $classification$
		/// 
		/// Initializes the storage with the information from the byte array. Whatever text and styles previously
		/// existed will be overridden. Throws LaCorruptDataException or LaWrongVersionException
		/// to give more information about why the data cannot be loaded.
		/// 
		/// $end$
		/// </summary>
		/// <param name="arrData">Byte data originally saved in <see cref="Serialize"/></param>
		/// <seealso cref="LaCorruptDataException"/><seealso cref="LaWrongVersionException"/>
		/// <seealso cref="Serialize"/>
		public void Deserialize(byte[] arrData)
		{
			try {
				// The new data is loaded into a separate document, so if it throws the current
				// document and the attached controls are unchanged.
				EqDocument doc = new EqDocument();
				doc.Deserialize(arrData); //may throw 
				// Only a document that loaded without error gets passed to the editor, control and
				// renderer.
				this.LoadDocument(doc); //don't replace it on error
				}
			catch (LaWrongVersionException) {
				//rethrow
				throw;
				}
			catch (LaCorruptDataException) {
				//rethrow
				throw;
				}
			catch (Exception e) {
				ErrorUtil.HandleUnexpected(e);
				}
			}

		/// <summary>
		/// $classification$
		/// 
		/// Associates the <see cref="IEqCtrl"/> control with the coordinator. Must call this before
		/// hooking up the control.
		/// 
		/// $end$
		/// </summary>
		/// <value>An <see cref="IEqCtrl"/> object to be associated with the coordinator.</value>
		public IEqCtrl EqControl
			{
			set {
				try {
				if (m_control != null) {
					// The handler is removed from the old control before the field is replaced, so
					// a replaced control no longer moves the editor caret.
					m_control.ElementClicked -= new EqElementClickedHandler(this.OnElementClicked);
					}
				m_control = value;
				//hook up for clicks
				if (m_control != null) {
					// A new control gets the current rendering XML right away instead of waiting
					// for the next change.
					m_control.RootNodeXml = m_doc.RootNodeXml;
					m_control.ElementClicked += new EqElementClickedHandler(this.OnElementClicked);
					}
				} catch (Exception e) {
					ErrorUtil.HandleUnexpected(e);}
				}
			}
			
		//---- eq storage & change signaling
		/// <summary>
		/// $classification$
		/// 
		/// Associates the <see cref="IEqEditorCtrl"/> control with the coordinator. Must call this before
		/// hooking up the control.
		/// 
		/// $end$
		/// </summary>
		/// <value>An <see cref="IEqEditorCtrl"/> to be associated with the coordinator.</value>
		public IEqEditorCtrl EditorControl
			{
			set {
				try {
				if (m_editor != null) {
					// The old editor is unhooked first so its changes no longer reach this
					// coordinator.
					m_editor.EqChanged -= new EqEventHandler(this.OnEqChanged);
					}
				m_editor = value;
				if (m_editor != null) {
					// The editor is given the document before the handler is hooked up, so it
					// edits the same object the coordinator renders.
					m_editor.Document = m_doc;
					m_editor.EqChanged += new EqEventHandler(this.OnEqChanged);
					}
				} catch (Exception e) {
					ErrorUtil.HandleUnexpected(e);}
				}
			}
		public IEqRenderer Renderer
		{
			set {
				try {
				m_renderer = value;
				if (m_renderer != null) {
					m_renderer.RootNodeXml = m_doc.RootNodeXml;
					} 
				} catch (Exception e){
					ErrorUtil.HandleUnexpected(e);}
				}
			}

		//--- initialization & persistence ---
		// - general ones

		/// <summary>
		/// $classification$
		/// 
		/// Loads standard state: a default document, menus, etc.
		/// 
		/// $end$
		/// </summary>
		public void ResetDocument()
		{
			try {
				LoadDocument(new EqDocument());
				} catch (Exception e) {
					ErrorUtil.HandleUnexpected(e);}
			}

		public void LoadFromText(string strText)
		{
			try {
				ResetDocument();
				// ResetDocument leaves an empty document, so the whole text is inserted at
				// position 0 with the default style as one undoable step.
				m_doc.InsertText(strText, 0, strText.Length, Style.None);
				// The editor loaded the empty document, so it is handed the filled one again.
				if (m_editor != null) m_editor.Document = m_doc;
				OnEqChanged();
				} catch (Exception e) {
					ErrorUtil.HandleUnexpected(e);}
			}


		public void ExportAsImage()
		{
			// This flag is set only around the file writes, so an error while writing the file
			// shows a "cannot save" message instead of the generic handler.
			bool bEnabledAnticaching = false;
			try {
				SaveFileDialog dlg = new SaveFileDialog();
				dlg.Title = Resources.GetString("strExportImage_Title");
				dlg.Filter = Resources.GetString("strExportImage_Filter");
				dlg.FilterIndex = RegConfig.ExportImage_FilterIndex;
				if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
					return;
					}

				RegConfig.ExportImage_FilterIndex = dlg.FilterIndex;

				string strFilename = dlg.FileName;
				string strExt = System.IO.Path.GetExtension(strFilename);
				//i know a string is unnecessarily lowered below with all
				//possible options, but ToLower is here to stay
				ImageFormat iformat = null;
				switch (strExt.ToLower()) {
					case ".wmf":
						iformat = ImageFormat.Wmf;
						break;
					case ".bmp":
						iformat = ImageFormat.Bmp;
						break;
					case ".gif":
						iformat = ImageFormat.Gif;
						break;
					case ".png":
						iformat = ImageFormat.Png;
						break;
					default:
						MiscUtil.ShowError(Resources.GetString("strErr_ExportImage_UnkFileType"));
						return;
					}

				//size of resulting image, preparation
				MTree root = new MTree();
				root.LoadXml(m_doc.RootNodeXml);
				root.CalcLayout();
				System.Drawing.SizeF szef = root.Size.ToPixels(GdiDC.MetricsDC);
				int nMargin = 2; //in pixels
				// The 2-pixel margin is turned into twips for drawing; the image size above is
				// widened by the same margin on each side, in pixels.
				Twips mg = (Twips)(((double)nMargin) * Twips.Pixel);
				szef.Width += 2 * nMargin;
				szef.Height += 2 * nMargin;

				Image image;

				if (iformat == ImageFormat.Wmf) {
					bEnabledAnticaching = true;
					// The metafile is written to the file as it is created, so the flag is set
					// before it is created, and a failure here is a save error.
					image = new Metafile(strFilename, GdiDC.MetricsDC, new RectangleF(new PointF(0, 0), szef), MetafileFrameUnit.Pixel, EmfType.EmfOnly);
					}
				else {
					image = new Bitmap(szef.ToSize().Width, szef.ToSize().Height, PixelFormat.Format32bppRgb);
					}

				Graphics g = Graphics.FromImage(image);
				GdiDC dc = new GdiDC(g);
				dc.SetTwipsMode();

				// A bitmap is filled white before drawing because it has no background of its own;
				// the metafile is left unfilled.
				if (iformat != ImageFormat.Wmf) {
					dc.FillRect( //for filling inside wmf, don't use this stuff, only straight pixels!
						new RectTw(
							 0, 0,
							 root.Size.Width + mg*2 + Twips.Pixel,
							 root.Size.Height + mg*2 + Twips.Pixel),
						Color.White);
					}

				// Drawing starts at the margin offset so the equation sits inside the white
				// border.
				root.Render(mg, mg, dc);

				dc.Dispose(); 
				g.Dispose();

				if (iformat != ImageFormat.Wmf) {
					bEnabledAnticaching = true;
					// Bitmaps reach the file only here; the metafile was already bound to the file
					// when it was created.
					image.Save(strFilename, iformat);
					bEnabledAnticaching = false;
					}

				image.Dispose();
				}
			catch (Exception e) {
				if (bEnabledAnticaching) {
					MiscUtil.ShowError(Resources.GetString("strErr_ExportImage_CannotSave"));
					}
				else {
					ErrorUtil.HandleUnexpected(e);
					}
				}
			}

		public void ChangeFont()
		{
			try {
				FontForm dlg = new FontForm();
				dlg.FontName = m_doc.FontName;
				dlg.FontSize = m_doc.FontSize;
				if (dlg.ShowDialog() != DialogResult.OK) {
					return;
					}

				// Setting the font clears only the cached XML, and OnEqChanged then sends the
				// rebuilt XML to the renderer and the control.
				m_doc.FontName = dlg.FontName;
				m_doc.FontSize = dlg.FontSize;
				OnEqChanged();
				}
			catch (Exception e) {
				ErrorUtil.HandleUnexpected(e);
				}
			}


		/// <summary>
		/// $classification$
		/// 
		/// Raised when the document has changed.
		/// 
		/// $end$
		/// </summary>
		public event EqEventHandler EqChanged;


		//---- ComSupport
		/// <summary>
		/// $classification$
		/// 
		/// Assigns a COM event sink to the coordinator. This method is automatically called by the GUIServer object.
		/// 
		/// $end$
		/// </summary>
		/// <param name="objSink"></param>
		public void ComEventAdvise(object objSink)
		{
			try {
				//ensure we don't advise twice
				this.ComEventUnadvise();

				m_objComEventSink = objSink;
				m_eventsSink = (IEqEvents)objSink;
				} catch (Exception e) {
					ErrorUtil.HandleUnexpected(e);
					}
				}
		/// <summary>
		/// $classification$
		/// 
		/// Releases the assigned COM event sink. This method is automatically called by the GUIServer object.
		/// 
		/// $end$
		/// </summary>
		public void ComEventUnadvise()
		{
			try {
				if (m_objComEventSink != null) {
					m_eventsSink = null;
					// The sink interface is cleared before the COM object is released, so a change
					// event cannot be sent to a released sink.
					// A sink handed in from managed code is no COM object and has nothing to release.
					if (Marshal.IsComObject(m_objComEventSink))
						Marshal.ReleaseComObject(m_objComEventSink);
					m_objComEventSink = null;
					}
				} catch (Exception e) {
					ErrorUtil.HandleUnexpected(e);
					}
				}

		#region implementation
		/// <summary>
		/// Initializes a new instance of the <see cref="EquationCoordinator"/> class.
		/// 
		/// $classification$
		/// </summary>
		public EquationCoordinator()
		{
			}
		//--- Private 

		//sets the document and passes it on to the editor, control and renderer
		private void LoadDocument(EqDocument doc)
		{
			m_doc = doc;
			if (m_editor != null) m_editor.Document = m_doc;
			if (m_control != null) m_control.RootNodeXml = m_doc.RootNodeXml;
			if (m_renderer != null) m_renderer.RootNodeXml = m_doc.RootNodeXml;
			}

		private void OnEqChanged()
		{
			try {
				if (m_renderer != null) {
					// The renderer and control are refreshed before listeners are told, so any
					// listener sees views that are already updated.
					m_renderer.RootNodeXml = m_doc.RootNodeXml;
					}
				if (m_control != null) {
					m_control.RootNodeXml = m_doc.RootNodeXml;
					}
				if (EqChanged != null) {
					EqChanged();
					}
				if (m_eventsSink != null) {
					m_eventsSink.EqChanged();
					}
				} catch (Exception e) {
					ErrorUtil.ReportBug(e);
					}
			}
		// -- element clicked in EqControl
		private void OnElementClicked(MElement melClicked)
		{
			try {
				if (m_editor != null) {
					// Start and end are both set to the element's start, so the click places a
					// caret instead of selecting text.
					m_editor.SelStart = melClicked.StartPos;
					m_editor.SelEnd = melClicked.StartPos;
					m_editor.Focus();
					}
				} catch (Exception e) {
					ErrorUtil.ReportBug(e);
					}
			}


		//Application data
		private IEqRenderer m_renderer = null;
		private IEqCtrl m_control = null;
		private IEqEditorCtrl m_editor = null;
		private EqDocument m_doc = new EqDocument();

		private object m_objComEventSink = null;
		private IEqEvents m_eventsSink = null;

		#endregion
		}
	}
