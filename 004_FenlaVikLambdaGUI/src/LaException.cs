using System;
using System.Runtime.InteropServices; 

namespace FenlaVik.Lambda.GUI
{

/// <summary>
/// This class represents a typed exception.
/// </summary>
/// <remarks>
/// The LaException and its child classes are a replacement for Custom Exception Codes.
/// This makes using Rapid-Pi code more Managed (in the developer sense), but it
///  breaks backwards compatibility.
/// It is possible in the future that Custom Exception Codes will be added for backwards
///  compatibility (that code will depend on the public members of the LaException class).
/// If backwards compatibility is restored with Custom Exception Codes, the presence
///  of the specific exception classes will not break backwards compatability.
/// To ensure compatibility at each level, all code in this assembly, if at all possible, should
///  call this ErrorUtil.
/// </remarks>
[ComVisible(false)]
public abstract class LaException : Exception
{
	/// <summary>
	/// With no error text the message is the type name, the stack trace and the inner exception.
	/// </summary>
	protected LaException(Exception inner) : base("", inner)
	{
		FormatErrorMessage("");
	}

	protected LaException(string error) : base(error)
	{
		FormatErrorMessage(error);
	}

	protected LaException(string error, Exception inner) : base(error, inner)
	{
		FormatErrorMessage(error);
	}

	/// <summary>
	/// Message and ToString both return the text composed at construction, replacing the base
	/// formats.
	/// </summary>
	public override string Message
	{
		get
		{
			return m_strMessage;
		}
	}
	
	protected void FormatErrorMessage(string strError)
	{
		// strError must not be null or Length throws. For example, LaFontMissingException("Arial")
		// starts "LaFontMissingException(Arial)".
		m_strMessage = GetType().Name;
		if (strError.Length > 0)
		{
			m_strMessage += "(" + strError + ")";
		}

		// Environment.StackTrace is the stack at construction, including these constructor frames,
		// not where the exception is thrown.
		m_strMessage += "\r\n" + Environment.StackTrace;

		// The inner text is captured once, so later changes to the inner exception are not
		// reflected.
		if (InnerException != null)
		{
			m_strMessage += "\r\nInner:\r\n";
			m_strMessage += InnerException.ToString();
		}
	}

	public override string ToString()
	{
		return m_strMessage;
	}

	protected string m_strMessage = "";
}


[ComVisible(false)]
public class LaAssertException : LaException
{
	public LaAssertException() : base("")
	{
		// Each subclass sets a fixed HResult so COM callers can tell the errors apart. Both
		// LaCorruptDataException constructors use the same code.
		HResult = unchecked((int)0x80220020);
	}
}

[ComVisible(false)]
public class LaInternalException : LaException
{
	public LaInternalException(Exception inner) : base(inner)
	{
		HResult = unchecked((int)0x80220021);
	}
}

[ComVisible(false)]
public class LaOutOfMemoryException : LaException
{
	public LaOutOfMemoryException(Exception inner) : base(inner)
	{
		// These HRESULTs are defined by Microsoft for .NET Framework exceptions.
		HResult = unchecked((int)0x8007000E);
	}
}

[ComVisible(false)]
public class LaWrongVersionException : LaException
{
	public LaWrongVersionException() : base("")
	{
		HResult = unchecked((int)0x80220022);
	}
}

[ComVisible(false)]
public class LaCorruptDataException : LaException
{
	public LaCorruptDataException(string error) : base(error)
	{
		HResult = unchecked((int)0x80220023);
	}

	public LaCorruptDataException(Exception inner) : base(inner)
	{
		HResult = unchecked((int)0x80220023);
	}
}

[ComVisible(false)]
public class LaFontMissingException : LaException
{
	public LaFontMissingException(string strFontName) : base(strFontName)
	{
		HResult = unchecked((int)0x80220024);
	}
}
}
