/*
 * Marker base for nodes that a sequence's element list accepts; it adds no members.
 */
namespace FenlaVik.Lambda.Semantics
{
	public abstract class EqElement : EqExpression
	{
	}
}
