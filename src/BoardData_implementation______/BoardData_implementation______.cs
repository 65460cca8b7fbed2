using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BoardData;

namespace BoardData_implementation______
{
	[BoardDataImplementationAttribute]
	public class BoardData_implementation______
	{
		/// <summary>
		/// When the program started; ErrorLogger writes it first into a new Errors.txt.
		/// </summary>
		public static readonly DateTime StartTime = Process.GetCurrentProcess().StartTime;

		/// <summary>
		/// The moves after which the mover's king is not attacked. LegalMoveChecker leaves its board
		/// changed, so each move is tried on a fresh copy of b.
		/// </summary>
		public static List<Move> OnlyAllowed(IEnumerable<Move> moves, Board b)
		{
			return moves.Where(m => new LegalMoveChecker(b.Copy()).IsLegal(m)).ToList();
		}
	}

	public class BoardDataImplementationAttribute : System.Attribute
	{
	}
}
