/*
 * Declares an empty class that carries its own empty marker attribute.
 */
using System;

namespace BotData
{
	[BotDataAttribute]
	public class BotData
	{
	}

	public class BotDataAttribute : System.Attribute
	{
	}
}
