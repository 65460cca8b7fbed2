/*
 * Declares an empty class that carries its own empty marker attribute.
 */
using System;

namespace BotData_implementation______
{
	[BotDataImplementationAttribute]
	public class BotData_implementation______
	{
	}

	public class BotDataImplementationAttribute : System.Attribute
	{
	}
}
