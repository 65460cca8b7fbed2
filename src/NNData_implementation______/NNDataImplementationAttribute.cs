/*
 * Declares an empty attribute class with no members.
 */
using System;

namespace NNData_implementation______
{
	public class NNDataImplementationAttribute : System.Attribute
	{
	}
}
