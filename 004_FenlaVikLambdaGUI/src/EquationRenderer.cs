/*
 * Holds an equation as an XML element plus a laid-out tree built from it, stores the element in a
 * small binary format, and draws the tree on a Windows device context. Deserialize or the
 * RootNodeXml setter loads the XML into the tree and calculates its layout. After that, Width,
 * Height and Descent report the laid-out size with fixed margins added, and Render paints the tree
 * offset by those margins. Font errors from loading or drawing become LaFontMissingException.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using FenlaVik.Lambda.Renderer;
using FenlaVik.Lambda.Semantics;
using System.Xml;

namespace FenlaVik.Lambda.GUI
{
  [Guid("BDFCAF08-5A31-46c7-848D-F93E773114E9")]
  public class EquationRenderer : IEqRenderer
  {
    /// <summary>
    /// Layout tree built from the XML; before any XML is loaded it is an empty tree, which the size
    /// properties treat as having zero height.
    /// </summary>
    private MTree m_treeEq                           = new MTree();
    private XmlElement m_xelRoot                     = null;
    private readonly Twips c_twMarginX               = new Twips(2.0);
    private readonly Twips c_twMarginY               = new Twips(3.0);
    /// <summary>
    /// Size reported in place of the tree's size when the tree has zero height.
    /// </summary>
    private readonly SizeTw c_sizeEmpty              = new SizeTw(2.2, 8.8);

    /// <summary>
    /// File format enums.
    /// </summary>

    private enum Major : byte
      {
        /// <summary>
        /// Written as the first byte; Deserialize rejects any other value.
        /// </summary>
        V1 = 1,
      }
    private enum Minor : byte
      {
        V1 = 0,
      }

    public byte[] Serialize()
    {
      try
      {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        byte[] arrData;
      
        string strMathML = "";

        if(null != m_xelRoot)
          strMathML = m_xelRoot.OuterXml;

        // Layout: one major byte, one minor byte, then the XML as a length-prefixed BinaryWriter
        // string, which is empty when there is no root element.
        writer.Write((Byte) Major.V1);
        writer.Write((Byte) Minor.V1);
        writer.Write(strMathML);

        writer.Flush();
        writer.Close();

        // ToArray returns only the bytes written.
        arrData = stream.ToArray();
        
        return arrData;
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
        return null;
      }
    }

    public void Deserialize(byte[] arrData)
    {
      try
      {
        MemoryStream stream = new MemoryStream(arrData);
        BinaryReader reader = new BinaryReader(stream);
        XmlDocument xmldoc = new XmlDocument();
        
        Major major = (Major) reader.ReadByte();
        // The minor version byte is read and ignored.
        reader.ReadByte();
      
        if(major != Major.V1)
          throw new LaWrongVersionException();
      
        string sz   = reader.ReadString();
        
        reader.Close();
        
        // For an empty string the tree and the XML are both reset.
        if(sz.Length == 0)
        {
          // Zero length tag is an empty equation tag, keep the default empty mtree.
          
          m_treeEq = new MTree();
          m_xelRoot = null;
          return;
        }

        xmldoc.LoadXml(sz);
        // Setting the property loads the tree and computes its layout.
        RootNodeXml = xmldoc.DocumentElement;
      }
      catch(LaWrongVersionException exp)
      {
        throw exp;
      }
      catch(LaCorruptDataException exp)
      {
        throw exp;
      }
      catch(EndOfStreamException exp)
      {
        // Truncated or unreadable data becomes LaCorruptDataException; version and corrupt-data
        // errors pass through unchanged.
        throw new LaCorruptDataException(exp);
      }
      catch(IOException exp)
      {
        throw new LaCorruptDataException(exp);
      }
      catch(Exception exp)
      {
        // Any other failure, such as invalid XML, is handled here and the method returns normally.
        ErrorUtil.HandleUnexpected(exp);
      }
    }

    public void Render(IntPtr hDC)
    {
      try
      {
        ErrorUtil.Assert(hDC != IntPtr.Zero);
        
        // The tree is drawn offset by the same margins that Width and Height add.
        using (GdiDC dc = new GdiDC(hDC))
          m_treeEq.Render(c_twMarginX, c_twMarginY, dc);
      }
      catch(FontException exp)
      {
        throw new LaFontMissingException(exp.FontName);
      }
      catch(Exception exp)
      {
        ErrorUtil.HandleUnexpected(exp);
      }
    }

    #region IEqRenderer Members

    public XmlElement RootNodeXml
    {
      get
      {
        return m_xelRoot;
      }
      set
      {
        try
        {
          m_xelRoot = value;
          
          m_treeEq.LoadXml(m_xelRoot);
          m_treeEq.CalcLayout();
        }
        catch(FontException exp)
        {
          throw new LaFontMissingException(exp.FontName);
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
        }
      }
    }

    public int Width
    {
      get
      {
        try
        {
          // Zero tree height marks an empty equation; Width tests the height too.
          if(0.0 == (double) m_treeEq.Size.Height)
            return (int) c_sizeEmpty.Width;
          // Example: a tree 100 wide gives 100 + 2 * 2 = 104.
          return (int) (m_treeEq.Size.Width + c_twMarginX * 2.0);
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
          return -1;
        }
      }
    }

    public int Height
    {
      get
      {
        try
        {
          if(0.0 == (double) m_treeEq.Size.Height)
            return (int) c_sizeEmpty.Height;
          // Example: a tree 20 high gives 20 + 3 * 2 = 26.
          return (int) (m_treeEq.Size.Height + c_twMarginY * 2.0);
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
          return -1;
        }
      }
    }

    public int Descent
    {
      get
      {
        try
        {
          // Adds one vertical margin to the tree's descent and clamps the result at 0.
          int nDescent = (int) (m_treeEq.Descent + c_twMarginY);
          return Math.Max(nDescent, 0);
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
          return -1;
        }
      }
    }

    public int HorResolution
    {
      get
      {
        try
        {
          return 56692;
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
          return -1;
        }
      }
    }

    public int VerResolution
    {
      get
      {
        try
        {
          return 56692;
        }
        catch(Exception exp)
        {
          ErrorUtil.HandleUnexpected(exp);
          return -1;
        }
      }
    }

    #endregion
  }
}
