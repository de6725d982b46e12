using System;
using System.Runtime.InteropServices;

/// <summary>
/// Delegate invoked to indicate that a mel was left-clicked.
/// </summary>
[ComVisible(false)]
public delegate void EqElementClickedHandler(FenlaVik.Lambda.Renderer.MElement melClicked);
