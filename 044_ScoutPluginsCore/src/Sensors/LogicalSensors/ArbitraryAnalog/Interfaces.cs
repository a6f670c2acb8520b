/*
 * Parts of formula expression trees. Token kinds come from parsing, and function and operator
 * nodes are INode values. A function node holds a name and an argument list, and an operator node
 * holds left and right children. Both report validity through CheckIsOk, which gives an error text
 * in its out parameter.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
	public enum ExpressionItemType : byte
	{
		Unknown,
		Numeric,
		Variable,
		Operator,
		OpenBracket,
		CloseBracket,
		Comma,
		Function,
		OpenBracketForFunction
	}

	public interface IFunctionNode
		: INode
	{
		string Name { get; }

		System.Collections.Generic.List<INode> Arguments { get; }

		bool CheckIsOk(out string error);
	}

	public interface IOperatorNode
		: INode
	{
		string Name { get; }

		INode Left { get; }

		INode Right { get; }

		bool CheckIsOk(out string error);
	}
}
