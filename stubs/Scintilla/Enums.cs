// Stand-in for the enumerations of the Scintilla editing component's Windows Forms wrapper, with the
// members the equation editor uses.
namespace Scintilla.Enums
{
	public enum EndOfLine
	{
		CrLf
	}

	public enum WhiteSpace
	{
		Invisible
	}

	/// <summary>Kinds of change reported by ScintillaControl.Modified; ModEventMask holds a set of them.</summary>
	public enum ModifyFlags
	{
		InsertText = 0x01,
		DeleteText = 0x02
	}

	public enum IndicatorStyle
	{
		/// <summary>The indicator is not drawn.</summary>
		Hidden,
		/// <summary>The characters are underlined with a zigzag in the indicator's colour.</summary>
		Squiggle
	}
}
