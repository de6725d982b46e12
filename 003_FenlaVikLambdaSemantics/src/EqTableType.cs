namespace FenlaVik.Lambda.Semantics
{
	/// <summary>The type of table that an array defines</summary>
	public enum EqTableType
	{
		/// <summary>Multiple dimensional matrix</summary>
		Matrix = 0,
		/// <summary>Vertical array of lines</summary>
		Lines,
	}
}
