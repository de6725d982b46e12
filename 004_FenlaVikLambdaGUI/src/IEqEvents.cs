using System;
using System.Runtime.InteropServices;

namespace FenlaVik.Lambda.GUI
{
	/// <summary>
	/// Delegate compatible with VB "handles" for Eq Events
	/// </summary>
	[ComVisible(false)]
	public delegate void EqEventHandler();

	/// <summary>
	/// Client must provide an object to receive events from the controls.
	/// </summary>
	[
		Guid("7FE05C47-6FF3-4fe8-8DDF-07831FAF4E53"),
		InterfaceType(ComInterfaceType.InterfaceIsIDispatch)
	]
	public interface IEqEvents
	{
		/// <summary>
		/// IDispatch sinks bind EqChanged by DispId 1. Changing the number breaks existing sinks.
		/// </summary>
		[ DispId(1) ]
		void EqChanged();
	}
}
