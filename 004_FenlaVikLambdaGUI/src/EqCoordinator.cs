using System;
using System.Drawing.Printing;
using System.Xml;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenlaVik.Lambda.GUI
{
    /// <summary>
    /// Public interface for instigating common actions in an equation editing/rendering session.
    /// </summary>
    [Guid("706442EC-C84D-4d3f-9085-E294538E1693")]
    public interface IEqCoordinator
    {
        /// <summary>
        /// Tells the coordinator that the app is shutting down.
        /// </summary>
        void ShutDown();

        /// <summary>
        /// Sets the associated editor control.
        /// </summary>
        IEqCtrl EqControl { set; }

        /// <summary>
        /// Like EqControl, this is write-only: the coordinator is handed the control and never
        /// returns it.
        /// </summary>
        IEqEditorCtrl EditorControl { set; }

        /// <summary>
        /// Sets the associated renderer control.
        /// </summary>
        IEqRenderer Renderer { set; }

        byte[] Serialize();

        void Deserialize(byte[] arrData);

        /// <summary>
        /// Fired when the equation changes.
        /// </summary>
        event EqEventHandler EqChanged;

        /// <summary>
        /// COM clients cannot subscribe to .NET events, so they pass a sink object here. Unadvise
        /// takes no sink argument, so a caller cannot name which one to remove.
        /// </summary>
        void ComEventAdvise(object objSink);
        void ComEventUnadvise();

        /// <summary>
        /// Erases the existing document and replaces it with empty.
        /// </summary>
        void ResetDocument();

        /// <summary>
        /// Parses the text and replaces the existing equation with it.
        /// </summary>
        /// <param name="strText"></param>
        void LoadFromText(string strText);

        void ExportAsImage();
        void ChangeFont();
    }

    /// <summary>
    /// The Guid is this interface's COM identity. Changing it, or reordering members, breaks COM
    /// clients compiled against it.
    /// </summary>
    [Guid("7DD0FE7C-405D-4f82-8C26-0378615278CC")]
    public interface IEqRenderer
    {
        /// <summary>
        /// XmlElement members are hidden from COM. COM callers exchange content through the byte[]
        /// Serialize and Deserialize pair instead.
        /// </summary>
        [ComVisible(false)]
        XmlElement RootNodeXml { get; set; }

        byte[] Serialize();

        void Deserialize(byte[] arrData);

        int Width { get; }
        int Height { get; }
        int Descent { get; }

        int HorResolution { get; }
        int VerResolution { get; }

        /// <summary>
        /// Drawing goes into a device context that the caller supplies and still owns.
        /// </summary>
        void Render(IntPtr hDC);
    }

    /// <summary>
    /// Public control interface to the equation editor control.
    /// </summary>
    [Guid("9CDE8B3E-F81C-46d5-8322-019F557956CF")]
    public interface IEqCtrl
    {
        event EqElementClickedHandler ElementClicked;

        /// <summary>
        /// Gets or sets the root element xml.
        /// </summary>
        [ComVisible(false)]
        XmlElement RootNodeXml { get; set; }

        // rendering params
        ///<summary>
        ///Width in millimetres
        ///</summary>
        double WidthMM { get; }
        ///<summary>
        ///Height in millimetres
        ///</summary>
        double HeightMM { get; }
        ///<summary>
        ///Height in pixels
        ///</summary>
        int HeightPx { get; }
        ///<summary>
        ///Width in pixels
        ///</summary>
        int WidthPx { get; }
        double Zoom { get; set; }
        bool IsAutoScroll { get; set; }
        bool IsLive { get; set; }
    }

    /// <summary>
    /// Public control interface for use with the equation editor control.
    /// </summary>
    [Guid("96D8DD85-C771-410d-AC97-16B3C68E5711")]
    public interface IEqEditorCtrl
    {
        int SelStart { get; set; }
        int SelEnd { get; set; }

        event EqEventHandler EqChanged;
        event EqEventHandler SelChanged;

        void Focus();

        EqTextStyle CurrentStyle { get; }
        void Bold(bool fBold);
        void Italic(bool fItalic);

        string SelectedText { get; set; }

        bool CanUndo { get; }
        bool CanRedo { get; }
        bool CanPaste { get; }
        void Undo();
        void Redo();

        void Cut();
        void Copy();
        void Paste();

        /// <summary>
        /// Hidden from COM like the XmlElement members, since EqDocument is a .NET type.
        /// </summary>
        [ComVisible(false)]
        EqDocument Document { get; set; }

        int PositionFromCoord(int x, int y);
        void CoordFromPosition(int nTextPos, out int x, out int y);

        bool KeywordFromPosition(int nTextPos, out int nSymbolID, out int nStartPos, out int nEndPos,
            out string strKeyword);
    }

    /// <summary>
    /// Helper methods for commonly used Licensing-related actions.
    /// </summary>
    [Guid("E38A145B-87B8-4fd3-93D6-DBD67AA721FF")]
    public interface IEqLicenseHelper
    {
        /// <summary>
        /// Checks to make sure there is a valid license before proceeding.
        /// </summary>
        /// <returns>Returns true if licenced and false otherwise.</returns>
        bool DoStartupCheck();

        /// <summary>
        /// Shows a modal about box.
        /// </summary>
        void DoAboutBox(string strVersionName, string strVersion, int nBuildNum);

        string OrderURL { get; }
    }

    /// <summary>
    /// Members take the implicit values 0 to 6 in declaration order. Inserting one renumbers every
    /// member after it.
    /// </summary>
    enum SnoozeBy
    {
        OneHour,
        OneDay,
        TwoDays,
        ThreeDays,
        FiveDays,
        SevenDays,
        TenDays
    }
}
