using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;
using FenlaVik.Lambda.Renderer;

using Debug = System.Diagnostics.Debug;

namespace FenlaVik.Lambda.GUI
{
	/// <summary>
	/// COM-visible identity for the control; changing the GUID breaks any registration that refers
	/// to it.
	/// </summary>
	[GuidAttribute("67C045AC-1B69-45a2-AA55-E115E87CCD58")]
	public class EquationCtrl : System.Windows.Forms.UserControl, IEqCtrl
	{
		//****************************************************************************
		#region public public attributes and methods
		//****************************************************************************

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
					// The tree is locked for load, layout and pane update so painting and hit
					// testing never see a half-built layout.
					lock(m_treeEq)
					{
						m_xelRoot = value;									// cache math XML element
						m_treeEq.LoadXml(m_xelRoot);						// load XML into new m_treeEq
						m_treeEq.CalcLayout();								// layout equation
						PrepareOutputPane();								// set the output pane stuff
					}
				}
				catch(FontException ex)
				{
					// Font failures are rethrown as LaFontMissingException; all other errors go to
					// HandleUnexpected and are not rethrown.
					throw new LaFontMissingException( ex.FontName );
				}
				catch(Exception ex)
				{
					ErrorUtil.HandleUnexpected(ex);
				}
			}
		}
		
		public double WidthMM
		{
			get
			{
				double dRet;
				try
				{
					dRet = EqSize.Width.ToMMs();
				}
				catch(Exception ex)
				{
					ErrorUtil.HandleUnexpected(ex);
					// Returns -1 when the size cannot be computed. The same holds for the other
					// size getters.
					dRet = -1.0;
				}
				return dRet;
			}
		}
		
		public double HeightMM{
			get
			{
				double  dRet;

				try
				{
					dRet = EqSize.Height.ToMMs();
				}
				catch(Exception ex)
				{
					ErrorUtil.HandleUnexpected(ex);
					dRet = -1.0;
				}

				return dRet;
			}
		}

        public int HeightPx
        {
            get
            {
                int iRet;
                
                try
                {
                    iRet = EqSize.ToPixels(GdiDC.MetricsDC).ToSize().Height;
                }
                catch (Exception ex)
                {
                    ErrorUtil.HandleUnexpected(ex);
                    iRet = -1;
                }
                
                return iRet;
            }
        }

        public int WidthPx
        {
            get
            {
                int iRet;
                
                try
                {
                    iRet = EqSize.ToPixels(GdiDC.MetricsDC).ToSize().Width;
                }
                catch (Exception ex)
                {
                    ErrorUtil.HandleUnexpected(ex);
                    iRet = -1;
                }
                
                return iRet;
            }
        }

        /// <summary>
        /// Scale factor applied to the equation layout.
        /// </summary>
        public double Zoom
		{
			get
			{
				double	dRet;

				lock(m_treeEq)
				{
					dRet = m_treeEq.ScaleFactor;
				}
				return dRet;
			}
			set
			{
				try
				{
					// The scale must be positive.
					ErrorUtil.Assert( value > 0 );					// must not be 0 or negative
					lock(m_treeEq)
					{
						// Layout must be recalculated after the scale changes, before the pane is
						// resized from the new size.
						m_treeEq.ScaleFactor = value;					// set the scaling factor in the eqd
						m_treeEq.CalcLayout();							// recalc layout
						PrepareOutputPane();							// update panel position, size
					}
				}
				catch(FontException ex)
				{
					throw new LaFontMissingException( ex.FontName );
				}
				catch(Exception ex)				
				{
					ErrorUtil.HandleUnexpected(ex);
				}
			}
		}
		
		public bool IsAutoScroll
		{
			get
			{
				return AutoScroll;
			}
			set
			{
				try
				{
					// The cache is cleared only when the mode actually changes.
					if (this.AutoScroll != value)
					{
						// invalidate cached scaling info
						m_ScalingInfoCache = null;
					}
					
					AutoScroll = value;
				}
				catch(Exception ex)
				{
					ErrorUtil.HandleUnexpected(ex);
				}
			}
		}
		
		public bool IsLive
		{
			get
			{
				return m_fLive;
			}
			set
			{
				try
				{
					// Painting stays a blank fill while rendering is off.
					m_fLive = value;				// control turned on or off
					m_panOutput.Invalidate();
				}
				catch(Exception ex)				
				{
					ErrorUtil.HandleUnexpected(ex);
				}
			}
		}

		public event EqElementClickedHandler ElementClicked;

		//****************************************************************************
		#endregion public public attributes and methods
		//****************************************************************************

		//****************************************************************************
		#region private attributes and methods
		//****************************************************************************

		private Panel		m_panOutput;					//panel holding current output
		private MTree		m_treeEq = new MTree();			//equation being edited
		private Twips		m_twMarginX = (Twips)3.0*Twips.Pixel;		//margin around equation
		private Twips		m_twMarginY = (Twips)3.0*Twips.Pixel;

		// private class which holds scaling information
		private class ScalingInfo
		{
			// equation size
			public SizeTw		m_sizeEq; 
			
			// control size
			public Size			m_sizeWnd;

			// Is the control expecting the equation to be at natural size
			// (that is, in 1:1 mapping between LU:PU)?
			public bool			fNaturalSize;
		}

		XmlElement		m_xelRoot = null;				// store for retrieving MathML
		bool			m_fLive = false;				// is rendering enabled

		// scaling info cache
		ScalingInfo	m_ScalingInfoCache = null;
		

		//init
		public EquationCtrl()
		{
			try
			{
				// initialize the Equation tree
				lock(m_treeEq)
				{
					// indicate edit mode
					m_treeEq.IsEditMode = true;

					// layout
					m_treeEq.CalcLayout();
				}

				InitializeComponent();
			}
			catch( FontException ex )
			{
				throw new LaFontMissingException( ex.FontName );
			}
			catch(Exception ex)
			{
				ErrorUtil.ReportBug(ex);
			}
		}

		private void InitializeComponent()
		{
			this.m_panOutput = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// m_panOutput
			// 
			this.m_panOutput.BackColor = System.Drawing.Color.White;
			this.m_panOutput.Location = new System.Drawing.Point(0, 0);
			this.m_panOutput.Name = "m_panOutput";
			this.m_panOutput.Size = new System.Drawing.Size(64, 72);
			this.m_panOutput.TabIndex = 0;
			this.m_panOutput.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintOutput);
			this.m_panOutput.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// EquationCtrl
			// 
			this.BackColor = System.Drawing.Color.White;

			this.Controls.Add(this.m_panOutput);
			this.Name = "EquationCtrl";
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this.ResumeLayout(false);
		}

		//event handlers
		private void OnPaintOutput(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				e.Graphics.Clear(Color.Lavender);
				// Only the background is cleared in the designer or before IsLive has been set.
				if(!DesignMode && m_fLive)
				{
                    //  In a using statement, so dispose gets called.
                    using (GdiDC dc = new GdiDC(e.Graphics))
                    {
                        ScaleDC(dc);
                        lock (m_treeEq)
                        {
                            m_treeEq.Render(m_twMarginX, m_twMarginY, dc);
                        }
                    }
				}
			}
			catch(FontException ex)
			{
				// Font errors raised while painting are rethrown, not reported.
				throw new LaFontMissingException( ex.FontName );
			}
			catch(Exception ex)				
			{
				ErrorUtil.ReportBug(ex);
			}
		}

		private void OnSizeChanged(object sender, System.EventArgs e)
		{
			try
			{
				// PrepareOutputPane clears the cached scaling info and resizes the pane, so the
				// next paint rebuilds the scaling against the new size.
				PrepareOutputPane();
			}
			catch(Exception ex)				
			{
				ErrorUtil.ReportBug(ex);
			}
		}

		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				MElement	melemClosest = null;
				MNode		mnodeThis = null, mnodeNext;
                PointTw     ptOff = new PointTw(m_twMarginX, m_twMarginY);
				int			iHitRange = 2;					// 2 pixels in hit range
				int			iLastDist;
				Point		ptMouse = new Point(e.X, e.Y);

                // Only the right button selects an element; other clicks are ignored.
                if (e.Button != System.Windows.Forms.MouseButtons.Right)
                {
                    return;
                }
                
				lock(m_treeEq)
				{
					// first see if we hit the root node.
					if(DistanceToNode(ptMouse, ptOff, m_treeEq.Root) <= iHitRange)
					{
						mnodeThis = m_treeEq.Root;
					}

					// now go down the tree
					while(mnodeThis != null)
					{
						// if this is an MElement, remember it.
						if(mnodeThis is MElement)
						{
							melemClosest = (MElement)mnodeThis;
						}

						// get child node porsition
						mnodeNext = mnodeThis;
						// Cleared so the loop ends when no child is hit; the last MElement seen on
						// the path is the one reported.
						mnodeThis = null;
						if(mnodeNext.Children != null)
						{
							// Child boxes are relative to their parent cell, so the offset
							// accumulates with each level.
							ptOff = ptOff.OffsetBy(	mnodeNext.Cell.Left, 
													mnodeNext.Cell.Top);

							// search through children
							foreach(MNode m in mnodeNext.Children)
							{
								if(m == null) 
								{
									continue;
								}

								iLastDist = DistanceToNode(ptMouse, ptOff, m);
								
								// An exact hit (distance 0) wins at once. A near hit within
								// iHitRange is kept, but a later sibling can replace it.
								if(iLastDist <= 0)
								{
									mnodeThis = m;
									break;
								}
								else if(iLastDist <= iHitRange)
								{
									mnodeThis = m;
								}
							}
						}
					}

					// Elements with a negative StartPos are not reported.
					if(melemClosest != null && melemClosest.StartPos >= 0)
					{
						// call any event connections
						if(ElementClicked != null)
						{
							ElementClicked(melemClosest);
						}
					}
				}
			}
			catch(Exception ex)
			{
				ErrorUtil.ReportBug(ex);
			}
		}

		private int DistanceToNode(Point pt, PointTw ptOffset, MNode mnode)
		{
			// returns 0 if p is in the node's box, or the distance
			// to the box if p is not in it.  Huge number if node
			// is invisible.
			RectTw	twRect = mnode.BlackBox.OffsetBy(ptOffset);
			RectangleF rcfT;
			Point		pt1, pt2;
			int			iXDist, iYDist;

			// In a using statement, so it gets disposed
			using (GdiDC dc = GdiDC.MetricsDC.CreateCompatibleDC())
			{
                // The hit test uses the same mapping as painting, so mouse pixels line up with
                // what is drawn.
                ScaleDC(dc);

				// convert tree box to PU and round
				pt1 = new Point(System.Convert.ToInt32(twRect.Left), System.Convert.ToInt32(twRect.Top));
				pt2 = new Point(System.Convert.ToInt32(twRect.Right), System.Convert.ToInt32(twRect.Bottom));
				pt1 = dc.LogicalUnitsToPixels(pt1);
				pt2 = dc.LogicalUnitsToPixels(pt2);

				// Construct square
				rcfT = new RectangleF( (float)pt1.X, (float)pt1.Y, (float)(pt2.X - pt1.X), (float)(pt2.Y - pt1.Y));
            }
            
			// ignore invisible nodes unless it's a sequence
			if((mnode is MSequence) == false && mnode.StartPos < 0)
			{
				return 1000;
			}

			// calc distance in x-axis
			if (pt.X < rcfT.Left)
			{
				iXDist = (int)(rcfT.Left - pt.X);
			}
			else if (pt.X > rcfT.Right)
			{
				iXDist = (int)(pt.X - rcfT.Right);
			}
			else
			{
				iXDist = 0;
			}

			// calc distance in y-axis
			if (pt.Y < rcfT.Top)
			{
				iYDist = (int)(rcfT.Top - pt.Y);
			}
			else if (pt.Y > rcfT.Bottom)
			{
				iYDist = (int)(pt.Y - rcfT.Bottom);
			}
			else
			{
				iYDist = 0;
			}

			// The X and Y gaps are summed, so a point 1 px right of and 1 px below the box scores
			// 2 and still falls within the hit range.
			return iXDist + iYDist;
		}

		private void PrepareOutputPane()
		{
			m_panOutput.Location = new Point(0,0);				// origin of eq doesn't move
			m_ScalingInfoCache = null;							// the equation or its size changed
			
			// AutoScroll reads the base property, so this follows whatever mode was last set.
			if (IsAutoScroll)
			{
				// In auto scroll mode we size the panel to match
				// the equation exactly. We render the panel at natural size.
				// The panel size determines the scroll bars.
				SizeF sz = EqSize.ToPixels(GdiDC.MetricsDC);
				m_panOutput.Size = sz.ToSize();
			}
			else
			{
				// In non-auto scroll mode, the panel always (and thus the
				// control) always display the full block.  The panel size
				// may differ from the control size -- the control will
				// do any scaling (up or down) as needed
				m_panOutput.Size = this.Size;
			}
			
			m_panOutput.Invalidate();
		}

		//Scales appropriately depending upon mode, and using cached scaling info in non-autoscroll mode.
		private void ScaleDC(GdiDC dc)
		{
			// The scaling decision is made once and cached; it is rebuilt only after the cache is
			// cleared by a size change, an AutoScroll switch, a Zoom change or a new RootNodeXml.
			if (!IsAutoScroll && m_ScalingInfoCache == null)
			{
				// In non auto scroll mode, we need to determine whether or not
				// to use natural scale or scaled mode
				
				// initialize the cache
				m_ScalingInfoCache = new ScalingInfo();
				
				// default ot natural size
				m_ScalingInfoCache.fNaturalSize = true;
				
				m_ScalingInfoCache.m_sizeEq = this.EqSize;
				m_ScalingInfoCache.m_sizeWnd = m_panOutput.Size;

				// See if the control perhaps should be in some form of scaled mode
				// or in natural size mode.
				int iWidthDelta = m_panOutput.Size.Width - this.WidthPx;
				int iHeightDelta = m_panOutput.Size.Height - this.HeightPx;

				// calc pixels off for width and height.
				// fudge factor to account for rounding...
				if (iWidthDelta < -1 || iWidthDelta > 2)
				{
					m_ScalingInfoCache.fNaturalSize = false;
				}

				if (iHeightDelta < -1 || iHeightDelta > 2)
				{
					m_ScalingInfoCache.fNaturalSize = false;
				}
			}

			// determine dc mode
			if (IsAutoScroll || m_ScalingInfoCache.fNaturalSize)
			{
				dc.SetTwipsMode();
			}
			else
			{
				dc.SetScaledMode(m_ScalingInfoCache.m_sizeEq, m_ScalingInfoCache.m_sizeWnd);
			}
		}

        //Adds margins to extents.
        private SizeTw EqSize
        {
            get
            {
                SizeTw sizeT;
				
                lock(m_treeEq)
                {
                    sizeT = m_treeEq.Size;
                    // Both sides get a margin, so twice the margin is added in each dimension;
                    // with the 3-pixel margins that is 6 pixels extra in width and height.
                    sizeT.Width = sizeT.Width + 2 * m_twMarginX;		//take margins into account
                    sizeT.Height = sizeT.Height + 2 * m_twMarginY;
                }
				 
                return sizeT;
            }
        }
		
		//****************************************************************************
		#endregion private attributes and methods
		//****************************************************************************
	}
	// class EquationCtrl	
}
