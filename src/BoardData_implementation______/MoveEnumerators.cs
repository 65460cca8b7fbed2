/*
 * Produces chess move candidates as lazy BoardData.Move sequences built with yield. PieceMoves
 * subclasses give each piece's moves before any check test, and KingMoves adds castling after its
 * one-square steps. AllMoves walks every square holding a piece of the side in board.white_move,
 * takes that piece's candidates from board.GetAllMoves, and keeps only those after which the
 * mover's king is not attacked. KingMoves and AllMoves are their own enumerators: GetEnumerator
 * hands out the instance itself until a move has been yielded, and a fresh instance sharing the
 * board after that. Every sequence reads the board when it is walked, not when it is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BoardData_implementation______
{
	/// <summary>
	/// Yields the king's one-square steps in a fixed order, the four straight ones first and then
	/// the four diagonal ones, followed by castling for its color; no step is tested for landing on
	/// an attacked square.
	/// </summary>
	public class KingMoves : IEnumerable<BoardData.Move>, IEnumerable, IEnumerator<BoardData.Move>, IDisposable, IEnumerator
	{
		public sbyte x;
		public sbyte y;
		public BoardData.Board board;

		/// <summary>
		/// 0 until MoveNext has returned a move, then 1; GetEnumerator and the exhausted branch of
		/// MoveNext both read it.
		/// </summary>
		private int state;
		private BoardData.Move current;
		/// <summary>
		/// Built from Generate on the first MoveNext, so the board is not read before enumeration
		/// starts.
		/// </summary>
		private IEnumerator<BoardData.Move> moves;

		public void Reset()
		{
		}

		public bool MoveNext()
		{
			if (this.moves == null)
			{
				this.moves = this.Generate().GetEnumerator();
			}
			if (this.moves.MoveNext())
			{
				this.current = this.moves.Current;
				this.state = 1;
				return true;
			}
			// Running out while state is still 0 means no move was ever produced, so dropping the
			// iterator lets the next MoveNext rebuild it from the board as it is then; once a move
			// has been yielded, the spent iterator is kept and later calls keep returning false.
			if (this.state == 0)
			{
				this.moves = null;
			}
			return false;
		}

		private bool CanMoveTo(int toX, int toY, bool black)
		{
			// Off-board targets are rejected before Cells is indexed, so the index stays within
			// 0..7.
			if (toX < 0 || toX > 7 || toY < 0 || toY > 7)
			{
				return false;
			}
			// For a black king (black true), a white piece makes IsWhite true and the square is
			// allowed; for a white king, an occupied square passes only when IsWhite is false.
			return this.board.Cells[toX, toY] == -1 || black == this.board.IsWhite((sbyte) toX, (sbyte) toY);
		}

		private IEnumerable<BoardData.Move> Generate()
		{
			sbyte fromY = this.y;
			sbyte fromX = this.x;
			bool black = this.board.IsBlack(fromX, fromY);

			if (this.CanMoveTo(fromX - 1, fromY + 0, black))
			{
				yield return new SimpleMove(fromX, fromY, (sbyte) (fromX - 1), (sbyte) (fromY + 0));
			}
			if (this.CanMoveTo(fromX + 1, fromY + 0, black))
			{
				yield return new SimpleMove(fromX, fromY, (sbyte) (fromX + 1), (sbyte) (fromY + 0));
			}
			if (this.CanMoveTo(fromX + 0, fromY - 1, black))
			{
				yield return new SimpleMove(fromX, fromY, (sbyte) (fromX + 0), (sbyte) (fromY - 1));
			}
			if (this.CanMoveTo(fromX + 0, fromY + 1, black))
			{
				yield return new SimpleMove(fromX, fromY, (sbyte) (fromX + 0), (sbyte) (fromY + 1));
			}
			if (this.CanMoveTo(fromX + 1, fromY + 1, black))
			{
				yield return new SimpleMove(fromX, fromY, (sbyte) (fromX + 1), (sbyte) (fromY + 1));
			}
			if (this.CanMoveTo(fromX + 1, fromY - 1, black))
			{
				yield return new SimpleMove(fromX, fromY, (sbyte) (fromX + 1), (sbyte) (fromY - 1));
			}
			if (this.CanMoveTo(fromX - 1, fromY - 1, black))
			{
				yield return new SimpleMove(fromX, fromY, (sbyte) (fromX - 1), (sbyte) (fromY - 1));
			}
			if (this.CanMoveTo(fromX - 1, fromY + 1, black))
			{
				yield return new SimpleMove(fromX, fromY, (sbyte) (fromX - 1), (sbyte) (fromY + 1));
			}

			// Castling needs board.bko (board.wko for white) and the flag for that side; black
			// castles on row 0 and white on row 7.
			if (black)
			{
				if (this.board.bko)
				{
					// Toward column 0, squares 1 to 3 must be empty, but only squares 2, 3 and the
					// king's square 4 are tested for attack.
					if (this.board.blro
						&& this.board.Cells[1, 0] == -1
						&& this.board.Cells[2, 0] == -1
						&& this.board.Cells[3, 0] == -1
						&& !this.board.UnderAttack(2, 0, true)
						&& !this.board.UnderAttack(3, 0, true)
						&& !this.board.UnderAttack(4, 0, true))
					{
						yield return new Castling(false, true);
					}
					// Toward column 7, squares 5 and 6 must be empty and squares 4 to 6 must not
					// be attacked.
					if (this.board.brro
						&& this.board.Cells[6, 0] == -1
						&& this.board.Cells[5, 0] == -1
						&& !this.board.UnderAttack(6, 0, true)
						&& !this.board.UnderAttack(5, 0, true)
						&& !this.board.UnderAttack(4, 0, true))
					{
						yield return new Castling(false, false);
					}
				}
			}
			else
			{
				if (this.board.wko)
				{
					if (this.board.wlro
						&& this.board.Cells[1, 7] == -1
						&& this.board.Cells[2, 7] == -1
						&& this.board.Cells[3, 7] == -1
						&& !this.board.UnderAttack(2, 7, false)
						&& !this.board.UnderAttack(3, 7, false)
						&& !this.board.UnderAttack(4, 7, false))
					{
						yield return new Castling(true, true);
					}
					if (this.board.wrro
						&& this.board.Cells[6, 7] == -1
						&& this.board.Cells[5, 7] == -1
						&& !this.board.UnderAttack(6, 7, false)
						&& !this.board.UnderAttack(5, 7, false)
						&& !this.board.UnderAttack(4, 7, false))
					{
						yield return new Castling(true, false);
					}
				}
			}
		}

		public BoardData.Move Current
		{
			get
			{
				return this.current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return this.current;
			}
		}

		/// <summary>
		/// A second foreach after a move has been yielded gets a new KingMoves with the same x, y
		/// and board, so it starts from the first move instead of the spent iterator.
		/// </summary>
		public IEnumerator<BoardData.Move> GetEnumerator()
		{
			if (this.state == 0)
			{
				return this;
			}
			KingMoves copy = new KingMoves();
			copy.x = this.x;
			copy.y = this.y;
			copy.board = this.board;
			return copy;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Uses the same self-enumerating pattern as KingMoves, over every piece of the side to move.
	/// </summary>
	public class AllMoves : IEnumerable<BoardData.Move>, IEnumerable, IEnumerator<BoardData.Move>, IDisposable, IEnumerator
	{
		public BoardData.Board board;

		private int state;
		private BoardData.Move current;
		private IEnumerator<BoardData.Move> moves;

		public void Reset()
		{
		}

		public bool MoveNext()
		{
			if (this.moves == null)
			{
				this.moves = this.Generate().GetEnumerator();
			}
			if (this.moves.MoveNext())
			{
				this.current = this.moves.Current;
				this.state = 1;
				return true;
			}
			if (this.state == 0)
			{
				this.moves = null;
			}
			return false;
		}

		private IEnumerable<BoardData.Move> Generate()
		{
			for (int column = 0; column <= 7; column++)
			{
				for (int row = 0; row <= 7; row++)
				{
					// Only the mover's pieces are expanded; column is the outer loop, so moves
					// come out column by column, with rows 0 to 7 inside each column.
					if (this.board.Cells[column, row] == -1 || this.board.IsWhite((sbyte) column, (sbyte) row) != this.board.white_move)
					{
						continue;
					}
					foreach (BoardData.Move move in this.board.GetAllMoves((sbyte) column, (sbyte) row))
					{
						// Each candidate is played with UseOn on the result of board.Copy(), not
						// on board, and the king test reads that result.
						BoardData.Board copy = this.board.Copy();
						move.UseOn(copy, false);
						// white_move is read from board, not from the copy, so the test checks the
						// king of the side that moved and drops moves that leave that king
						// attacked.
						bool kingAttacked = this.board.white_move ? copy.WKingUnderAttack() : copy.BKingUnderAttack();
						if (!kingAttacked)
						{
							yield return move;
						}
					}
				}
			}
		}

		public BoardData.Move Current
		{
			get
			{
				return this.current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return this.current;
			}
		}

		public IEnumerator<BoardData.Move> GetEnumerator()
		{
			if (this.state == 0)
			{
				return this;
			}
			AllMoves copy = new AllMoves();
			copy.board = this.board;
			return copy;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Lazy moves of the piece on board at (x, y), before the check test (AllMoves and OnlyAllowed
	/// drop those that leave the mover's king attacked); each enumeration starts over on the board
	/// as it is then.
	/// </summary>
	public abstract class PieceMoves : IEnumerable<BoardData.Move>
	{
		public sbyte x;
		public sbyte y;
		public BoardData.Board board;

		protected abstract IEnumerable<BoardData.Move> Generate();

		public IEnumerator<BoardData.Move> GetEnumerator()
		{
			return this.Generate().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// The target is on the board and empty or held by the opponent of the piece at (x, y).
		/// </summary>
		protected bool CanMoveTo(int toX, int toY)
		{
			return toX >= 0 && toX <= 7 && toY >= 0 && toY <= 7
				&& (this.board.Cells[toX, toY] == -1 || this.board.IsWhite((sbyte) toX, (sbyte) toY) != this.board.IsWhite(this.x, this.y));
		}

		/// <summary>
		/// Slides from (x, y) by (dx, dy) to the edge: each empty square, then the first opponent
		/// piece; the first occupied square stops it.
		/// </summary>
		protected IEnumerable<BoardData.Move> Slide(int dx, int dy)
		{
			// Example: a rook at (0, 0) sliding by (1, 0), with (1, 0) and (2, 0) empty and an
			// opponent on (3, 0), yields three moves; the edge or an own piece ends the loop
			// without a move.
			for (int toX = this.x + dx, toY = this.y + dy; this.CanMoveTo(toX, toY); toX += dx, toY += dy)
			{
				yield return new SimpleMove(this.x, this.y, (sbyte) toX, (sbyte) toY);
				// The capture square has just been yielded, and breaking here stops the slide from
				// passing through the piece.
				if (this.board.Cells[toX, toY] != -1)
				{
					break;
				}
			}
		}
	}

	public class RookMoveEnumerator : PieceMoves
	{
		protected override IEnumerable<BoardData.Move> Generate()
		{
			// The four rays are chained in a fixed order, and each one is walked lazily only when
			// the previous one is used up.
			return this.Slide(-1, 0).Concat(this.Slide(1, 0)).Concat(this.Slide(0, -1)).Concat(this.Slide(0, 1));
		}
	}

	public class BishopMoveEnumerator : PieceMoves
	{
		protected override IEnumerable<BoardData.Move> Generate()
		{
			return this.Slide(1, 1).Concat(this.Slide(1, -1)).Concat(this.Slide(-1, -1)).Concat(this.Slide(-1, 1));
		}
	}

	public class KnightMoveEnumerator : PieceMoves
	{
		/// <summary>
		/// Holds the eight knight offsets as (dx, dy) rows; CanMoveTo drops the ones that leave the
		/// board.
		/// </summary>
		private static readonly int[,] jumps = { { 1, 2 }, { 1, -2 }, { -1, -2 }, { -1, 2 }, { 2, 1 }, { 2, -1 }, { -2, -1 }, { -2, 1 } };

		protected override IEnumerable<BoardData.Move> Generate()
		{
			for (int i = 0; i < 8; i++)
			{
				if (this.CanMoveTo(this.x + jumps[i, 0], this.y + jumps[i, 1]))
				{
					yield return new SimpleMove(this.x, this.y, (sbyte) (this.x + jumps[i, 0]), (sbyte) (this.y + jumps[i, 1]));
				}
			}
		}
	}

	/// <summary>
	/// White pawns move toward row 0 and start on row 6, black pawns toward row 7 from row 1.
	/// </summary>
	public class PawnMoveEnumerator : PieceMoves
	{
		protected override IEnumerable<BoardData.Move> Generate()
		{
			bool white = this.board.IsWhite(this.x, this.y);
			int dir = white ? -1 : 1;
			// ahead is one row forward, for example row 5 for a white pawn on row 6.
			int ahead = this.y + dir;

			// A pawn on its last row has only its promotions: rook, knight, bishop, queen.
			if (ahead < 0 || ahead > 7)
			{
				foreach (sbyte piece in new sbyte[] { 4, 3, 2, 1 })
				{
					// Black codes are the white code plus 6, so 4 becomes 10.
					yield return new Promotion(this.x, this.y, (sbyte) (white ? piece : piece + 6));
				}
				yield break;
			}
			if (this.board.Cells[this.x, ahead] == -1)
			{
				yield return new SimpleMove(this.x, this.y, this.x, (sbyte) ahead);
				// The double step needs both squares empty and the pawn on its start row, which
				// keeps ahead + dir on the board; a white pawn on row 6 checks rows 5 and 4.
				if (this.y == (white ? 6 : 1) && this.board.Cells[this.x, ahead + dir] == -1)
				{
					yield return new SimpleMove(this.x, this.y, this.x, (sbyte) (ahead + dir));
				}
			}
			// toX takes only x - 1 and x + 1; CanMoveTo is tested first, so Cells is indexed only
			// for on-board columns, and the non-empty test limits diagonal steps to captures.
			for (int toX = this.x - 1; toX <= this.x + 1; toX += 2)
			{
				if (this.CanMoveTo(toX, ahead) && this.board.Cells[toX, ahead] != -1)
				{
					yield return new SimpleMove(this.x, this.y, (sbyte) toX, (sbyte) ahead);
				}
				// For example, a white pawn on (4, 3) with EnPassantFile 5 yields EnPassant(4, 3,
				// 5, 2).
				if (this.y == (white ? 3 : 4) && this.board.EnPassantFile == toX)
				{
					yield return new EnPassant(this.x, this.y, (sbyte) toX, (sbyte) ahead);
				}
			}
		}
	}
}
