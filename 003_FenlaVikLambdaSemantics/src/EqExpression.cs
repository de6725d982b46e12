/*
 * Marker base shared by sequences, elements and compound components; it adds no members.
 */
namespace FenlaVik.Lambda.Semantics
{
	public abstract class EqExpression : EqNode
	{
	}
}
