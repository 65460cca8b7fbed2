/*
 * Declares an empty class that carries its own empty marker attribute.
 */
using System;

namespace NEAT_NNData
{
	[NeatNNDataAttribute]
	public class NEAT_NNData
	{
	}

	public class NeatNNDataAttribute : System.Attribute
	{
	}
}
