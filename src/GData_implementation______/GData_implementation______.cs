/*
 * Supplies the square colours DrawBoard uses and runs the endless keyboard loop that moves the
 * shared cursor. The loop reacts only to fresh key presses, using two flags that persist between
 * polls.
 */
using System;
using System.Collections.Generic;
using PABCSystem_implementation______;
using static PABCSystem.PABCSystem;
using static BoardData_implementation______.BoardData_implementation______;
using System.Runtime.InteropServices;
using BoardData;
using GData;
using static GData.GData;

namespace GData_implementation______
{
	[GDataImplementationAttribute]
	public class GData_implementation______
	{
		/// <summary>
		/// Record whether any key of the horizontal or vertical group was down on the previous
		/// poll.
		/// </summary>
		public static bool
			last_tick_hpressed = false,
			last_tick_vpressed = false;

		/// <summary>
		/// A null entry, meaning the square is not highlighted, maps to TempBGColor, the marker
		/// DrawBoard replaces with the board colour. SimpleKind is green on an empty square and red on
		/// an occupied one.
		/// </summary>
		public static ConsoleColor GetTileColor(Board b, Tuple<int, int, byte> tile) =>
			tile == null ? TempBGColor : 
			tile.Item3 switch
			{
				Move.SimpleKind => b.Cells[tile.Item1, tile.Item2] == -1 ? ConsoleColor.Green : ConsoleColor.Red,
				Move.EnPassantKind => ConsoleColor.Red,
				Move.CastlingKind => ConsoleColor.Magenta,
				Move.PromotionKind => ConsoleColor.Magenta,
				_ => ConsoleColor.Black,
			};
		/// <summary>
		/// Adapter so SelectMany can expand each move into its coloured tiles.
		/// </summary>
		public static IEnumerable<Tuple<int, int, byte>> GetColoredTiles(Move a) => a.GetAllColoredTiles();
		/// <summary>
		/// Never returns, so it must run on its own thread, as Init does.
		/// </summary>
		public static void CursorControl()
		{
			while(true)
			{
				if(!last_tick_hpressed)
				{
					// If both directions are held at once, they cancel: from x=3, left gives 2 and
					// right gives 3 again; at x=0, left stays 0 and right gives 1.
					if(GetKeyState((byte)37) >> 7 == 1 || GetKeyState((byte)65) >> 7 == 1)
						CursorX = Math.Max(CursorX - 1, CursorMinX);
					if(GetKeyState((byte)39) >> 7 == 1 || GetKeyState((byte)68) >> 7 == 1)
						CursorX = Math.Min(CursorX + 1, CursorMaxX);
					// Clamps again so the cursor stays inside the bounds even if they, or the
					// cursor, were changed elsewhere.
					if(CursorX < CursorMinX)
						CursorX = CursorMinX;
					if(CursorX > CursorMaxX)
						CursorX = CursorMaxX;
				}
				if(!last_tick_vpressed)
				{
					if(GetKeyState((byte)38) >> 7 == 1 || GetKeyState((byte)87) >> 7 == 1)
						CursorY = Math.Max(CursorY - 1, CursorMinY);
					if(GetKeyState((byte)40) >> 7 == 1 || GetKeyState((byte)83) >> 7 == 1)
						CursorY = Math.Min(CursorY + 1, CursorMaxY);
					if(CursorY < CursorMinY)
						CursorY = CursorMinY;
					if(CursorY > CursorMaxY)
						CursorY = CursorMaxY;
				}	
				// Stored after moving, so a held key moves the cursor one square per press rather
				// than once every poll.
				last_tick_hpressed = GetKeyState((byte)37) >> 7 == 1 ||
				GetKeyState((byte)39) >> 7 == 1 ||
				GetKeyState((byte)65) >> 7 == 1 ||
				GetKeyState((byte)68) >> 7 == 1;
				last_tick_vpressed = GetKeyState((byte)38) >> 7 == 1 ||
				GetKeyState((byte)40) >> 7 == 1 ||
				GetKeyState((byte)87) >> 7 == 1 ||
				GetKeyState((byte)83) >> 7 == 1;
				Sleep(5);
			}
		}
	}

	public class GDataImplementationAttribute : System.Attribute
	{
	}
}
