/*
 * Draws a chess board in the console, with a frame, piece letters, a cursor square and coloured
 * move targets. Init sets up the console and starts the keyboard thread. That thread changes
 * CursorX and CursorY, and DrawBoard reads them on each call, so the cursor shown is whatever the
 * thread last set. When HighlightedTiles is non-empty, those tiles are shown instead of the moves
 * computed for the piece under the cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardData;
using static PABCSystem.PABCSystem;
using static BoardData_implementation______.BoardData_implementation______;
using static GData_implementation______.GData_implementation______;
using System.Threading;
using System.Runtime.InteropServices;
using GData;
using static GData.GData;

namespace GData
{
	[GDataAttribute]
	public class GData
	{
		public const ConsoleColor
			FrameColor 			 = ConsoleColor.Black,
			WhitePieceColor		 = ConsoleColor.White,
			BlackPieceColor		 = ConsoleColor.Black,
			CursorColor		 = ConsoleColor.Cyan,
			BackgroundColor1 	 = ConsoleColor.Gray,
			BackgroundColor2 	 = ConsoleColor.DarkGray,
			TempBGColor			 = ConsoleColor.DarkRed;

		/// <summary>
		/// Cursor bounds are inclusive, 0 to 7 on both axes; the key thread keeps the cursor within
		/// them as it moves it.
		/// </summary>
		public static int CursorX = 0, CursorY = 0, CursorMinX = 0, CursorMaxX = 7, CursorMinY = 0, CursorMaxY = 7;
		/// <summary>
		/// Each entry is (x, y, move kind); when non-empty, DrawBoard colours these squares in
		/// place of the computed moves.
		/// </summary>
		public static List<Tuple<int, int, byte>> HighlightedTiles = new List<Tuple<int, int, byte>>();
		/// <summary>
		/// GetKeyState sets the high bit of its result while the key is held, which the cursor
		/// thread tests with &gt;&gt; 7.
		/// </summary>
		[DllImport("User32.dll", CharSet = CharSet.Ansi)]
		public static extern byte GetKeyState(byte nVirtKey);
		/// <summary>
		/// Must run before the cursor can move, since it starts the thread that polls the keys.
		/// </summary>
		public static void Init()
		{
			Console.CursorVisible = false;
			Console.BackgroundColor = ConsoleColor.Gray;
			Console.Clear();
			(new Thread(GData_implementation______.GData_implementation______.CursorControl)).Start();
		}
		/// <summary>
		/// Pads s with spaces to width w so a shorter new text erases what was there before; if s
		/// is longer than w, the negative count makes new string throw ArgumentOutOfRangeException.
		/// </summary>
		public static void Display(int w, int row, string s)
		{
			Console.BackgroundColor = ConsoleColor.Gray;
			Console.ForegroundColor = ConsoleColor.Black;
			Console.SetCursorPosition(10, row);
			Console.Write(s);
			Console.Write(new string(' ', w - s.Length));
		}

		/// <summary>
		/// Fills rows dy to dy+9: a top frame row, eight board rows with a frame character at each
		/// end (10 columns), and a bottom frame row.
		/// </summary>
		public static void DrawBoard(Board b, int dx, int dy)
		{
			var frameRow = new string('█', 10);
			// Moves are computed only for a piece of the side to move; an empty square or an enemy
			// piece gives no highlights. Each move is expanded into its tiles through
			// GetColoredTiles.
			var coloredTiles = HighlightedTiles.Count == 0 ? (
				// если клетка занята и сейчас ход чужих фигур, нельзя вычислять ходы (вычисляем только свои): 
				b.Cells[CursorX, CursorY] != -1 && b.white_move == b.IsWhite((sbyte)CursorX, (sbyte)CursorY) ?
				OnlyAllowed(b.GetAllMoves((sbyte)CursorX, (sbyte)CursorY), b.Copy()).SelectMany(GetColoredTiles).ToList()
				: new List<Tuple<int, int, byte>> { }) : HighlightedTiles;

			Console.SetCursorPosition(dx, dy);
				Console.ForegroundColor = FrameColor;
				Console.Write(frameRow);
			for(var y = 0; y <= 7; y++)
			{
				Console.SetCursorPosition(dx, dy + y +1);
				Console.ForegroundColor = FrameColor;
				Console.Write('█');
				for(var x = 0; x <= 7; x++)
				{
					// The cursor square always shows CursorColor, even over a highlighted tile;
					// FirstOrDefault gives null for an unlisted square, which GetTileColor turns
					// into TempBGColor.
					var c = !(x == CursorX && y == CursorY) ?
						GetTileColor(b, coloredTiles.FirstOrDefault(z => z.Item1 == x && z.Item2 == y)) :
						CursorColor;
					// TempBGColor means no highlight, so the square falls back to the checkerboard:
					// odd x+y is dark, for example (1,0) is BackgroundColor2.
					Console.BackgroundColor =
						c  != TempBGColor ? c :
						(x + y) % 2 == 1 ? BackgroundColor2 :
						BackgroundColor1;
					if(b.Cells[x, y] == -1)
						Console.Write(' ');
					else
					{
						// Codes 0 to 5 are white and 6 to 11 are black; the remainder picks the
						// letter, so 7 gives a black 'Q'.
						Console.ForegroundColor = b.Cells[x, y] / 6 == 0 ? WhitePieceColor : BlackPieceColor;
						switch(b.Cells[x, y] % 6)
						{
							case 0:
								Console.Write('K');
								break;
							case 1:
								Console.Write('Q');
								break;
							case 2:
								Console.Write('B');
								break;
							case 3:
								Console.Write('N');
								break;
							case 4:
								Console.Write('R');
								break;
							case 5:
								Console.Write('P');
								break;
						}
					}
				}
				Console.ForegroundColor = FrameColor;
				Console.Write('█');
			}
				Console.SetCursorPosition(dx, dy+9);
				Console.ForegroundColor = FrameColor;
				Console.Write(frameRow);
		}
	}

	public class GDataAttribute : System.Attribute
	{
	}
}
