/*
 * Declares a class, tagged with its marker attribute, whose single Execute method does nothing.
 */
using System;

namespace NEAT_NNData_implementation______
{
	[NeatNNDataImplementationAttribute]
	public class NEAT_NNData_implementation______
	{
		public static void Execute()
		{
		}
	}

	public class NeatNNDataImplementationAttribute : System.Attribute
	{
	}
}
