using System;
using System.Collections;
using System.Drawing;

namespace FenlaVik.Lambda.Renderer
{
	/// <summary>
	/// Base class for nodes of the math expression layout tree.
	/// </summary>
	public abstract partial class MNode
	{
		protected MTree m_treeEq;
		protected bool m_fLayoutOk;
		protected MetricsTw m_metrics;
		private PointTw m_ptTopLeft;
		protected bool m_fBlackBoxMode;
		private int m_nStartPos;
		private int m_nEndPos;

		protected readonly UnscaledTw c_utwBaseToCentre;
		protected readonly UnscaledTw c_utwMarginX;
		protected readonly UnscaledTw c_utwMarginY;
		protected readonly Twips m_twBias;

		/// <summary>
		/// Calculate layout (size and position) for this sub-expression.
		/// </summary>
		/// <param name="lcontext">The layout context for calculating this node
		/// i.e. script + fraction levels + scale factor.</param>
		public abstract void CalcLayout(LayoutContext lcontext);

		#region Children property
		/// <summary>
		/// Property to abstract away from having to test MNode for having children.
		/// </summary>
		/// <remarks>
		/// Returns null for derived classes that do not really have
		/// child components.
		/// </remarks>
		public virtual IEnumerable Children
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region StartPos/EndPos property
		/// <summary>
		/// Property to set the source character positions that correspond to the start and end of
		/// the output character span for this node element.
		/// </summary>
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
		#endregion

		#region AlignColumn
		/// <summary>
		/// Align horizontally a (vertical) collection of equation nodes.
		/// </summary>
		/// <returns>Right-most extent of the column of nodes (in absolute coordinates).</returns>
		protected enum AlignX { Left, Centre };
		protected enum AlignY { BaseLine, Centre };
		protected Twips AlignColumnX(IEnumerable column, Twips twLeft, AlignX align)
		{
			// Only a centred column reads the widest cell width, so a left-aligned column leaves
			// this at negative infinity and never uses it.
			Twips twColumnWidth = (Twips)double.NegativeInfinity;  // init to -infinity
			Twips twRight = twLeft;
			PointTw pt;

			if (align != AlignX.Left)
			{
				foreach (MNode node in column)
				{
					if (node.Cell.Width > twColumnWidth)
						twColumnWidth = node.Cell.Width;
				}
			}

			foreach (MNode node in column)
			{
				pt = node.Position;
				// Every caller lays its column out in black box mode, where the position is the
				// black box's top-left, so adding the black box left offset puts the cell flush
				// with twLeft.
				pt.X = twLeft + node.Metrics.BlackBox.Left; // align flush left
				if (align == AlignX.Centre)
					pt.X +=	(twColumnWidth - node.Cell.Width) / 2; // align centered
				node.Position = pt;
				if (node.Cell.Right > twRight)
					twRight = node.Cell.Right;
			}
			// Returns twLeft unchanged when the column is empty or every cell ends left of twLeft.
			return twRight;
		}
		#endregion

		#region AlignRow
		/// <summary>
		/// Align vertically a (horizontal) collection of equation nodes.
		/// </summary>
		/// <returns>Bottom-most extent of the row of nodes (in absolute coordinates).</returns>
		protected Twips AlignRowY(IEnumerable row, Twips twTop, Twips twMinAscent, out Twips twBaseline)
		{
			// twMinAscent is a floor, so a row of short nodes still gets at least this ascent
			// above the baseline.
			Twips twRowAscent = twMinAscent;
			// Starts at negative infinity, so an empty row returns negative infinity as its
			// bottom.
			Twips twBottom = (Twips)double.NegativeInfinity;  // init to negative infinity
			PointTw pt;

			foreach (MNode node in row)
			{
				if (node.AscentBB > twRowAscent)
					twRowAscent = node.AscentBB;
			}

			foreach (MNode node in row)
			{
				pt = node.Position;
				pt.Y = twTop;
				// Pushing each node down by the ascent difference puts every black box's baseline
				// on the shared row baseline.
				pt.Y +=	(twRowAscent - node.AscentBB);
				node.Position = pt;
				if (node.BlackBox.Bottom > twBottom)
					twBottom = node.BlackBox.Bottom;
			}
			twBaseline = twTop + twRowAscent;
			return twBottom;
		}
		#endregion

		#region AdjustLayout
		protected PointTw AdjustLayout(LayoutContext lcontext, UnscaledTw utwMarginX, UnscaledTw utwMarginY)
		{
			Twips twMarginX = lcontext.Scale(utwMarginX);
			Twips twMarginY = lcontext.Scale(utwMarginY);
			return AdjustLayout(twMarginX, twMarginY);
		}

		/// <summary>
		/// Moves all children so that their combined black box starts at the margin, then sets this
		/// node's black box and a cell one margin wider on every side.
		/// </summary>
		protected PointTw AdjustLayout(Twips twMarginX, Twips twMarginY)
		{
			// Now find and adjust the position of the components to match the 
			// our own combined bounding box.
			PointTw ptOrigin = new PointTw(twMarginX, twMarginY);
			RectTw rectLayout = RectTw.Empty;
			// Null slots in the component array are absent optional components and are skipped.
			// Children must not be null here, because a leaf node would throw.
			foreach (MNode node in Children)
			{
				if (node != null)
					rectLayout = RectTw.Combine(rectLayout, node.BlackBox);
			}
			// Subtracting the combined left and top moves negative child positions, such as a
			// root's power placed left of zero, into positive space.
			ptOrigin.X += -rectLayout.Left;
			ptOrigin.Y += -rectLayout.Top;  // move to origin relative to nested components
			foreach (MNode node in Children)
			{
				if (node != null)
					node.Position = node.Position.OffsetBy(ptOrigin);
			}
			m_metrics.BlackBox = rectLayout.OffsetBy(ptOrigin);
			m_metrics.Cell = new SizeTw(rectLayout.Width + 2*twMarginX, rectLayout.Height + 2*twMarginY);
			return ptOrigin;
		}
		#endregion

		#region Members accessible by derived classes
		public virtual PointTw Position 
		{
			get
			{
				return m_ptTopLeft;
			}
			set
			{
				m_ptTopLeft = value;
			}
		}

		public virtual bool IsBlackBoxMode
		{
			get
			{
				return m_fBlackBoxMode;
			}
			set
			{
				m_fBlackBoxMode = value;
			}
		}

		/// <summary>
		/// Distance between the top of the cell and the baseline.
		/// </summary>
		public Twips Ascent
		{
			get 
			{ 
				return m_metrics.Ascent;
			}
		}
		
		/// <summary>
		/// Distance between the baseline and the bottom of the cell.
		/// </summary>
		public Twips Descent
		{
			get 
			{ 
				return m_metrics.Descent;
			}
		}
		
		/// <summary>
		/// Distance between the top of the black box and the baseline.
		/// </summary>
		public Twips AscentBB
		{
			get
			{
				// Subtracting the black box top, which is measured from the cell top, gives the
				// black box height above the baseline.
				return m_metrics.Ascent - m_metrics.BlackBox.Top;
			}
		}
		
		/// <summary>
		/// Distance between the baseline and the bottom of the black box.
		/// </summary>
		public Twips DescentBB
		{
			get
			{
				// Subtracts the gap between the black box bottom and the cell bottom, leaving only
				// the part of the black box below the baseline.
				return m_metrics.Descent - (m_metrics.Cell.Height - m_metrics.BlackBox.Bottom);
			}
		}
		
		/// <summary>
		/// Absolute bounding box of this sub-expression.
		/// </summary>
		public RectTw	Cell
		{
			get
			{
				// In black box mode Position holds the black box top-left, so the cell is rebuilt
				// by stepping back by the black box offset.
				if (m_fBlackBoxMode)
					return new RectTw(
						m_ptTopLeft.X - m_metrics.BlackBox.Left,
						m_ptTopLeft.Y - m_metrics.BlackBox.Top,
						m_metrics.Cell.Width, m_metrics.Cell.Height);
				return new RectTw(m_ptTopLeft, m_metrics.Cell);
			}
		}

		public RectTw	BlackBox
		{
			get
			{
				// Black box mode and normal mode give the same rectangle for the same placed
				// content. The only difference is which corner Position refers to.
				if (m_fBlackBoxMode)
					return new RectTw(m_ptTopLeft, m_metrics.BlackBox.Size);
				return m_metrics.BlackBox.OffsetBy(m_ptTopLeft);
			}
		}

		internal MetricsTw Metrics
		{
			get
			{
				return m_metrics;
			}
		}
		#endregion

		#region Render
		/// <summary>
		/// Render a graphical representation of this equation node.
		/// </summary>
		/// <param name="dc">The target device context.</param>
		/// <param name="ptParent">Absolute position of origin for this node.</param>
		public virtual void Render(GdiDC dc, PointTw ptParent)
		{
			// Position subexpression on the canvas
			PointTw ptTopLeft = new PointTw(Cell.Left, Cell.Top);

			// The 'canvas' may be the panel, or it may be a sub- expression to which 
			// we are adding a width (the 'canvas' is really the parent that we draw upon).
			ptTopLeft = ptTopLeft.OffsetBy(ptParent);

			// render the child nodes
			if (Children != null)
			{
				foreach (MNode node in Children)
				{
					if (node != null)
						node.Render(dc, ptTopLeft);
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// This is an abstract root class that all node objects in the equation
	/// model (other than symbols) inherit from.
	/// </summary>
	public abstract class MExpression : MNode
	{
		// The default for these two properties is actually not documented very clearly,
		// if at all, but because the inherited classes that actually CAN be placed between
		// KernTypeLeft for MExpression, and KernTypeRight for MSymbol, are both MSimpleElement's,
		// the default is really KernType.Normal.

		internal abstract KernType KernTypeLeft {get;}
		internal abstract KernType KernTypeRight {get;}

		public MExpression(MTree treeEq) : base(treeEq)
		{
		}
	}

	/// <summary>
	/// This is an abstract class for simple equation elements that have kern-
	/// spacing as an optional property.
	/// </summary>
	public abstract class	MElement : MExpression
	{
		protected MElement(MTree treeEq) : base(treeEq)
		{
		}

		internal override KernType KernTypeLeft
		{
			get
			{
				return KernType.Normal;
			}
		}

		internal override KernType KernTypeRight
		{
			get
			{
				// The right kern type always follows the left one, so overriding KernTypeLeft
				// alone changes both sides.
				return	KernTypeLeft;
			}
		}
	}

	#region MCompoundElement
	/// <summary>
	/// Derived classes must use the m_arrComponents[] array (instead of having
	/// declared components individually) in order for the presence/absence
	/// of components to be communicated/stored properly throughout the entire
	/// math model representation.
	/// </summary>
	public abstract class	MCompoundElement : MElement
	{
		protected MNode[]		m_arrComponents;

		/// <summary>
		/// Base constructor.
		/// </summary>
		/// <param name="nComponents">
		/// Fixes the size of the component array - derived class must pass the correct
		/// value during construction.
		/// </param>
		public MCompoundElement(MTree treeEq, int nComponents) : base(treeEq)
		{
			// The array size is fixed here. Every Idx constant in a derived class must be below
			// nComponents, or the accessors throw.
			m_arrComponents = new MNode[nComponents];
		}

		/// <summary>
		/// Override the Children property - a list of child nodes is simply
		/// the entire contents of the component array.
		/// </summary>
		public override IEnumerable Children
		{
			get
			{
				return m_arrComponents;
			}
		}
	}
	#endregion

	#region MElementCollection
	/// <summary>
	/// A collection that stores <see cref="MElement"/> and its related classes.
	/// </summary>
	/// <seealso cref="MElement">MElement</seealso>
	/// <seealso cref="MEmpty">MEmpty</seealso>
	/// <seealso cref="MSimpleElement">MSimpleElement</seealso>
	/// <seealso cref="MCompoundElement">MCompoundElement</seealso>
	/// <seealso cref="MFenced">MFenced</seealso>
	/// <seealso cref="MFraction">MFraction</seealso>
	/// <seealso cref="MGlyph">MGlyph</seealso>
	/// <seealso cref="MRoot">MRoot</seealso>
	public class MElementCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Return the <see cref="MElement"/> at the specified index in the collection.
		/// </summary>
		public MElement this[int index] 
		{
			get {return (MElement)base.List[index];}
			set {this.List[index] = value;}
		}

		#region Public Methods
		/// <summary>
		/// Add an <see cref="MElement"/> to the end of the collection.
		/// </summary>
		/// <param name="value">The <see cref="MElement"/> to add to the collection</param>
		/// <returns>
		/// The position within the collection where the item was inserted.
		/// </returns>
		/// <seealso cref="MElement">MElement</seealso>
		public int	Add(MElement value) 
		{
			return base.List.Add(value);
		}
		
		/// <summary>
		/// Return the position of the specified <see cref="MElement"/> within the
		/// collection.
		/// </summary>
		/// <param name="value">The <see cref="MElement"/> to find in the collection</param>
		/// <returns>
		/// The index of the item.
		/// </returns>
		/// <seealso cref="MElement">MElement</seealso>
		public int	IndexOf(MElement value) 
		{
			return this.List.IndexOf(value);
		}
		
		/// <summary>
		/// Insert an <see cref="MElement"/> into the collection at a specified index.
		/// </summary>
		/// <param name="index">The index at which to insert the element</param>
		/// <param name="value">The <see cref="MElement"/> to insert</param>
		/// <seealso cref="MElement">MElement</seealso>
		public void	Insert(int index, MElement value) 
		{
			this.List.Insert(index, value);
		}
		
		/// <summary>
		/// Remove the specified <see cref="MElement"/> from the collection.
		/// </summary>
		/// <param name="value">The <see cref="MElement"/> to remove from the collection</param>
		/// <seealso cref="MElement">MElement</seealso>
		public void Remove(MElement value) 
		{
			this.List.Remove(value);
		}
		
		/// <summary>
		/// Return true if the collection contains the specified <see cref="MElement"/>.
		/// </summary>
		/// <param name="value">The <see cref="MElement"/> to check for</param>
		/// <returns>
		/// True if the item is in the collection.
		/// </returns>
		/// <seealso cref="MElement">MElement</seealso>
		public bool Contains(MElement value) 
		{
			return this.List.Contains(value);
		}
		#endregion
	}
	#endregion

	#region MEmpty
	/// <summary>
	/// Represent nodes on the equation tree that could be expanded into some
	/// element. This mainly happens on the placeholder between two nodes.
	/// </summary>
	public class MEmpty : MElement
	{
		// Edit-mode appearance
		private readonly UnscaledTw c_utwEditWidth = (UnscaledTw)105d;
		private readonly UnscaledTw c_utwEditHeight = (UnscaledTw)150d;
		private readonly UnscaledTw c_utwDescent = (UnscaledTw)30d;

		/// <summary>
		/// Constructor for an empty node.
		/// </summary>
		/// <param name="treeEq">Reference to root node to access relevant data members.</param>
		public MEmpty(MTree treeEq) : base(treeEq)
		{
		}

		/// <seealso cref="MNode.CalcLayout"/>
		public override void CalcLayout(LayoutContext lcontext)
		{
			// Each CalcLayout resets its own position. The parent places the node afterwards.
			Position = new PointTw((Twips)0, (Twips)0);

			// get scaled measurements to use here
			Twips twWidth = lcontext.Scale(c_utwEditWidth);
			Twips twHeight = lcontext.Scale(c_utwEditHeight);
			Twips twDescent = lcontext.Scale(c_utwDescent);
			Twips twMarginX = lcontext.Scale(c_utwMarginX);
			Twips twMarginY = lcontext.Scale(c_utwMarginY);

			// Outside edit mode a placeholder takes no space and draws nothing, so it cannot shift
			// its neighbours.
			if (m_treeEq.IsEditMode)
			{
				m_metrics.BlackBox = new RectTw(twMarginX, twMarginY, twWidth, twHeight);
				m_metrics.Cell = new SizeTw(twWidth + twMarginX * 2, twHeight + twMarginY * 2);
				m_metrics.Descent = twDescent;
			}
			else
			{
				m_metrics.BlackBox = RectTw.Empty;
				m_metrics.Cell = SizeTw.Nil;
				m_metrics.Descent = 0;
			}
			m_fLayoutOk = true;
		}

		/// <seealso cref="MNode.Render"/>
		public override void Render(GdiDC dc, PointTw ptParent)
		{
			if (m_treeEq.IsEditMode)
			{
				dc.DrawRect(BlackBox.OffsetBy(ptParent), System.Drawing.Color.Blue, (Twips)15d);
			}
		}
	}
	#endregion

	#region MetricsTw
	/// <summary>
	/// A struct that stores horizontal distances (in twips) of used in calculating a bounding box (rectangle) of
	/// correct height and length.
	/// </summary>
	public struct MetricsTw
	{
		#region Widths
		/// <summary>
		/// The left portion of the 3/4 part of the bounding box.
		/// </summary>
		/// <remarks>
		/// 	 <code>
		///	|-------------------|
		///	|	 width: A+B+C	|
		///	|--------->|<-------|
		///	|	A	   |    C	|
		///	|<-------->|------->|
		///	|	 width: B	    |
		///	|	    |<-------->	|
		///	|	    |	B	    |
		///	|-------------------|
		///	</code>
		/// </remarks>
		public	Twips WidthA
		{
			get	{return m_rectBlackBox.Left;}
		}

		/// <summary>
		/// The width of the black box.
		/// </summary>
		public	Twips WidthB
		{
			get	{return m_rectBlackBox.Size.Width;}
		}

		/// <summary>
		/// The distance from the right of the black box to the right of the cell.
		/// </summary>
		public	Twips WidthC
		{
			get	{return m_sizeCell.Width - m_rectBlackBox.Right;}
		}
		#endregion
	
		#region Heights
		/// <summary>
		/// The upper part from the box's vertical center and the top of
		/// the green bounding box.
		/// </summary>
		/// <remarks>
		/// 	 <code>
		///	|-------------------|
		///	|	height: A+B	 | ->|
		///	A--->|------|	     |   |
		///	<->  | B	  |	     |   C
		///	     |	  |	     |   |
		///	     |	  |	     | <-A
		///	     |------|      |   V
		///	     *	     	  ->|
		///	</code>
		/// </remarks>
		#endregion

		/// <summary>
		/// The distance from the top of the cell to the baseline.
		/// </summary>
		public Twips	Ascent
		{
			// Ascent is derived from cell height and descent, so set Cell before reading Ascent.
			get {return m_sizeCell.Height - m_twDescent;}
		}

		/// <summary>
		/// The distance measure from the base of the green bounding box to the base
		/// of the regular bounding box.
		/// </summary>
		public Twips	Descent
		{
			get {return m_twDescent;}
			set {m_twDescent = value;}
		}

		public SizeTw	Cell
		{
			get {return m_sizeCell;}
			set {m_sizeCell = value;}
		}

		public RectTw	BlackBox
		{
			get {return m_rectBlackBox;}
			set {m_rectBlackBox = value;}
		}

		private SizeTw	m_sizeCell;
		private Twips	m_twDescent;
		private RectTw	m_rectBlackBox;
	}
	#endregion
}
