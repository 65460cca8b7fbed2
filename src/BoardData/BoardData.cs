/*
 * Models a chess position as an 8×8 grid of signed piece codes and answers which squares are
 * attacked, which moves exist and when the game ends. Board holds the grid, the castling flags,
 * the en passant file and the side to move. SimpleMove.UseOn changes that state in a fixed order:
 * StartMove, flag updates, the cell copy, then FinishMove. FinishMove flips the side and throws
 * MateGE or DrawGE when GetAllMoves yields nothing. Move lists come from per-piece enumerables
 * that all share the same board. BoardData adds a file append helper and passes error entries to
 * ErrorLogger, which writes them on a new thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;

using PABCSystem;
using PABCSystem_implementation______;
using BoardData_implementation______;

namespace BoardData{
  //Начало - Класы - Исключения
  //Начало - Класы - Исключения - Мат
  public class MateGE: Exception // GameEnd
  {
 	/// <summary>
 	/// True when white delivered mate; FinishMove passes the opposite of the side that has just
 	/// been left without a move.
 	/// </summary>
 	internal bool white_win;
	internal MateGE(bool white_win)
	{
		this.white_win = white_win;
	}
	protected internal MateGE()
	{
	}
	/// <summary>
	/// The text depends only on white_win, so a MateGE made with the parameterless constructor
	/// reads as a black win.
	/// </summary>
	public override string ToString() {
	  return white_win ? "Победили белые" : "Победили чёрные";
	}
  }
  //Конецц - Класы - Исключения - Мат
  //Начало - Класы - Исключения - Если произошла ничья
  public class DrawGE: Exception
  {
	internal DrawGE()
	{
	  
	}
	public override string ToString() {
	  return "Ничья";
	}
  }
  //Конецц - Класы - Исключения - Если произошла ничья
  //Конецц - Класы - Исключения


  //Начало - Класы - Доска - Ход
  public abstract class Move
  {
  	/// <summary>
  	/// Kind codes carried as the third item of the tuples from GetAllColoredTiles; SimpleMove
  	/// reports SimpleKind for its target square.
  	/// </summary>
  	internal const byte SimpleKind = 1;
  	internal const byte EnPassantKind = 2;
  	internal const byte CastlingKind = 3;
  	internal const byte PromotionKind = 4;

  	/// <summary>
  	/// Applies the move to b; when look_for_GE is true the board's FinishMove runs afterwards and
  	/// may throw MateGE or DrawGE.
  	/// </summary>
  	internal abstract void UseOn(Board b, bool look_for_GE);
  	internal abstract void Save(BinaryWriter bw);
  	internal abstract System.Collections.Generic.IEnumerable<Tuple<int,int,byte>> GetAllColoredTiles();
  	internal abstract bool IsEndPos(int x, int y);

  	public Move()
  	{
  	  
  	}

  	/// <summary>
  	/// Equal only when both moves are SimpleMove with the same four coordinates; any other Move
  	/// kind, or a null m, gives false.
  	/// </summary>
  	internal bool IsSameSimpleMove(Move m)
  	{
  	  var sm0 = this as SimpleMove;
  	  if (sm0 == null)
  		return false;
  	  var sm1 = m as SimpleMove;
  	  if (sm1 == null)
  		return false;
  	  return sm0.fromX == sm1.fromX && sm0.toX == sm1.toX && sm0.fromY == sm1.fromY && sm0.toY == sm1.toY;
  	}

  	internal bool IsPromotion()
  	{
  	  return this is Promotion;
  	}
  }
  //Конецц - Класы - Доска - Ход
  //Начало - Класы - Доска - Класс доски
  public class Board
  {
  	/// <summary>
  	/// Cleared by SimpleMove.UseOn when the king or a corner rook leaves its square; only
  	/// ResetState sets them back to true.
  	/// </summary>
  	internal bool wko, wlro, wrro, bko, blro, brro;  //Рокировка
  	/// <summary>
  	/// File x of a pawn that has just made a two-square step, or null; StartMove clears it at the
  	/// start of each move, so it lasts a single turn.
  	/// </summary>
  	internal sbyte? EnPassantFile;    //Первоходовая пешка
  	internal bool white_move;

  	/// <summary>
  	/// Indexed [x, y], with x as file and y as rank and y 0 on black's side; codes 0–5 are white
  	/// king, queen, bishop, knight, rook and pawn, 6–11 the same for black, and -1 is empty, so
  	/// code % 6 gives the kind and code / 6 the colour.
  	/// </summary>
  	internal sbyte[,] Cells;

	/// <summary>
	/// Restores every castling flag and sets white to move, but leaves Cells and EnPassantFile as
	/// they are.
	/// </summary>
	public void ResetState()
	{
	  wko = wlro = wrro = bko = blro = brro = true;
	  white_move = true;
	}

	/// <summary>
	/// Cells starts as a new 8×8 array; GetStartBoard and Copy replace it with their own grid.
	/// </summary>
	internal Board()
	{
	  ResetState();
	  Cells = new sbyte[8,8];
 	}
  	
  	/// <summary>
  	/// Called first by SimpleMove.UseOn, so an en passant file from the previous move is dropped
  	/// unless this move sets a new one.
  	/// </summary>
  	internal void StartMove()
  	{
  	  EnPassantFile = null;
  	}
  	
  	/// <summary>
  	/// Flips the side to move, then takes only the first move the enumerable yields. With none, the
  	/// game ends by exception: if the king of the side now to move is attacked, the other side
  	/// wins; otherwise it is a draw.
  	/// </summary>
  	internal void FinishMove()
  	{
  	  white_move = !white_move;
  	  var x = GetAllMoves();
  	  var e = x.GetEnumerator();
  	  if (!e.MoveNext())
  	  {
  		if (white_move ? WKingUnderAttack() : BKingUnderAttack())
  		  throw new MateGE(!white_move);
  		throw new DrawGE();
  	  }	  
  	}

  	/// <summary>
  	/// Returns the attack test for the first cell holding 0; with no such cell the result is false.
  	/// </summary>
  	internal bool WKingUnderAttack()
  	{
  	  for (int i = 0; i<8; i++)
  		for (int j = 0; j<8; j++)
  		  if (Cells[i,j]==00)////white_king
  			return UnderAttack((sbyte)i, (sbyte)j, false);
  	  return false;
  	}

  	/// <summary>
  	/// Same scan for code 6, tested against white attackers.
  	/// </summary>
  	internal bool BKingUnderAttack()
  	{
  	  for (int i = 0; i<8; i++)
  		for (int j = 0; j<8; j++)
  		  if (Cells[i,j]==06)////black_king
  			return UnderAttack((sbyte)i, (sbyte)j, true);
  	  return false;
  	}

	/// <summary>
	/// Clone gives a new array of the sbyte codes, so moves played on the copy leave this board's
	/// cells unchanged.
	/// </summary>
	internal Board Copy()
	{
	  var re = new Board();
	  re.Cells = (sbyte[,])Cells.Clone();
	  re.bko = bko;
	  re.blro = blro;
	  re.brro = brro;
	  re.wko = wko;
	  re.wlro = wlro;
	  re.wrro = wrro;
	  re.EnPassantFile = EnPassantFile;
	  re.white_move = white_move;
	  return re;
	}

  	/// <summary>
  	/// C# integer division truncates toward zero, so -1 / 6 is 0 and an empty cell also reads as
  	/// white; callers pair this with a kind test that an empty cell never passes.
  	/// </summary>
  	internal bool IsWhite(sbyte x, sbyte y)
	{
	  return Cells[x,y] / 6 == 0;	
	}
	
	internal bool IsBlack(sbyte x, sbyte y)
	{
	  return Cells[x,y] / 6 == 1;	
	}

  	/// <summary>
  	/// An attacking pawn stands one step further along y than the target for white (y + 1) and one
  	/// step less for black, on either side file. For example, a white pawn at (3,5) attacks (2,4)
  	/// and (4,4). A target on the edge the attacker comes from has no such rank and returns false.
  	/// </summary>
  	internal bool UnderAttackByPawn(sbyte x, sbyte y, bool by_white)
  	{
  	  var t = this;
  	  if (by_white && y == 7 || !by_white && y == 0)
  		return false;
  	  var yy = (sbyte)(by_white ? y + 1 : y - 1);
  	  bool result = 
  		x > 0 && Cells[x-1, yy] % 6 == 5 && by_white == t.IsWhite((sbyte)(x-1),yy) ||
  		x < 7 && Cells[x+1, yy] % 6 == 5 && by_white == t.IsWhite((sbyte)(x+1),yy);
  	  return result;
  	}
  	
  	/// <summary>
  	/// Walks the four straight rays out from (x, y). Each ray stops at the first occupied cell,
  	/// which counts only if it is a rook of the attacking colour. Empty cells give -1 % 6 = -1, so
  	/// they never match a kind.
  	/// </summary>
  	internal bool UnderAttackByRook(sbyte x, sbyte y, bool by_white)
  	{
      var bd = this;

      //Слева
  	  for (int i = x-1; i >= 0; i--)
  	  {
  		if (Cells[i,y] % 6 == 4 && bd.IsWhite((sbyte)i,y) == by_white)
  		  return true;
  		if (Cells[i,y] != -1)
  		  break;
  	  }
  	  //Справа
  	  for (int i = x+1; i <= 7; i++)
  	  {
  		if (Cells[i,y] % 6 == 4 && bd.IsWhite((sbyte)i,y) == by_white)
  		  return true;
  		if (Cells[i,y] != -1)
  		  break;  		  
  	  }
  	  //Сверху
  	  for (int i = y-1; i >= 0; i--)
  	  {
  		if (Cells[x,i] % 6 == 4 && bd.IsWhite(x,(sbyte)i) == by_white)
  		  return true;
  		if (Cells[x,i] != -1)
  		  break;
  	  }
  	  //Снизу
  	  for (int i = y+1; i <= 7; i++)
  	  {
  		if (Cells[x,i] % 6 == 4 && bd.IsWhite(x,(sbyte)i) == by_white)
  		  return true;
  		if (Cells[x,i] != -1)
  		  break;
  	  }
  	  return false;
  	}

  	/// <summary>
  	/// Tests all eight knight offsets, each guarded so the index stays within 0..7; for example,
  	/// the (+1, +2) jump needs x &lt;= 6 and y &lt;= 5.
  	/// </summary>
  	internal bool UnderAttackByKnight(sbyte x, sbyte y, bool by_white)
  	{
  	  var ju = this;
  	  var result = 
  		x <= 6 && y <= 5 && Cells[x+1,y+2] % 6 == 3 && by_white == ju.IsWhite((sbyte)(x+1),(sbyte)(y+2)) ||
  		x <= 6 && y >= 2 && Cells[x+1,y-2] % 6 == 3 && by_white == ju.IsWhite((sbyte)(x+1),(sbyte)(y-2)) ||
  		x >= 1 && y >= 2 && Cells[x-1,y-2] % 6 == 3 && by_white == ju.IsWhite((sbyte)(x-1),(sbyte)(y-2)) ||
  		x >= 1 && y <= 5 && Cells[x-1,y+2] % 6 == 3 && by_white == ju.IsWhite((sbyte)(x-1),(sbyte)(y+2)) ||
  		x <= 5 && y <= 6 && Cells[x+2,y+1] % 6 == 3 && by_white == ju.IsWhite((sbyte)(x+2),(sbyte)(y+1)) ||
  		x <= 5 && y >= 1 && Cells[x+2,y-1] % 6 == 3 && by_white == ju.IsWhite((sbyte)(x+2),(sbyte)(y-1)) ||
  		x >= 2 && y >= 1 && Cells[x-2,y-1] % 6 == 3 && by_white == ju.IsWhite((sbyte)(x-2),(sbyte)(y-1)) ||
  		x >= 2 && y <= 6 && Cells[x-2,y+1] % 6 == 3 && by_white == ju.IsWhite((sbyte)(x-2),(sbyte)(y+1));
  	  return result;
  	}

  	/// <summary>
  	/// Same ray walk as the rook test over the four diagonals, with i and j reset to (x, y) before
  	/// each direction.
  	/// </summary>
  	internal bool UnderAttackByBishop(sbyte x, sbyte y, bool by_white)
  	{
  	  var w = this;
  	  sbyte i = x, j = y;

  	  while (true)
  	  {
  		i++;
  		j++;
  		if (i > 7 || j > 7)
  		  break;
		
		if (Cells[i,j] % 6 == 2 && by_white == w.IsWhite(i,j))
  		  return true;
  		if (Cells[i,j] != -1)
  		  break;
  	  }  	  
  	  
  	  i = x; j = y;
  	  while (true)
  	  {
  		i++;
  		j--;
  		if (i > 7 || j < 0)
  		  break;
  		if (Cells[i,j] % 6 == 2 && by_white == w.IsWhite(i,j))
  		  return true;
  		if (Cells[i,j] != -1)
  		  break;
  	  }  	  
  	  
  	  i = x; j = y;
  	  while (true)
  	  {
  		i--;
  		j--;
  		if (i < 0 || j < 0)
  		  break;
  		if (Cells[i,j] % 6 == 2 && by_white == w.IsWhite(i,j))
  		  return true;
  		if (Cells[i,j] != -1)
  		  break;
  	  }  	  
  	  
  	  i = x; j = y;
  	  while (true)
  	  {
  		i--;
  		j++;
  		if (i < 0 || j > 7)
  		  break;
  		if (Cells[i,j] % 6 == 2 && by_white == w.IsWhite(i,j))
  		  return true;
  		if (Cells[i,j] != -1)
  		  break;
  	  }  	  

  	  return false;
  	}

  	/// <summary>
  	/// Combines the rook's four straight rays with the bishop's four diagonals, looking for kind 1.
  	/// </summary>
  	internal bool UnderAttackByQueen(sbyte x, sbyte y, bool by_white)
  	{
  	  var fs = this;
  	  
  	  for (int i = x-1; i >= 0; i--)
  	  {
  		if (Cells[i,y] % 6 == 1 && fs.IsWhite((sbyte)i,y) == by_white)
  		  return true;
  		if (Cells[i,y] != -1)
  		  break;
  	  }
  	  //Справа
  	  for (int i = x+1; i <= 7; i++)
  	  {
  		if (Cells[i,y] % 6 == 1 && fs.IsWhite((sbyte)i,y) == by_white)
  		  return true;
  		if (Cells[i,y] != -1)
  		  break;
  	  }
  	  //Сверху
  	  for (int i = y-1; i >= 0; i--)
  	  {
  		if (Cells[x,i] % 6 == 1 && fs.IsWhite(x,(sbyte)i) == by_white)
  		  return true;
  		if (Cells[x,i] != -1)
  		  break;
  	  }
  	  //Снизу
  	  for (int i = y+1; i <= 7; i++)
  	  {
  		if (Cells[x,i] % 6 == 1 && fs.IsWhite(x,(sbyte)i) == by_white)
  		  return true;
  		if (Cells[x,i] != -1)
  		  break;
  	  }
  	  {
  		sbyte i = x, j = y;

  		while (true)
  		{
  		  i++;
  		  j++;
  		  if (i > 7 || j > 7)
  			break;
  		
		  if (Cells[i,j] % 6 == 1 && by_white == fs.IsWhite(i,j))
  			return true;
  		  if (Cells[i,j] != -1)
  			break;
  		}  	  
  	  
  		i = x; j = y;
  		while (true)
  		{
  		  i++;
  		  j--;
  		  if (i > 7 || j < 0)
  			break;
  		  if (Cells[i,j] % 6 == 1 && by_white == fs.IsWhite(i,j))
  			return true;
  		  if (Cells[i,j] != -1)
  			break;
  		}  	  
  	  
  		i = x; j = y;
  		while (true)
  		{
  		  i--;
  		  j--;
  		  if (i < 0 || j < 0)
  			break;
  		  if (Cells[i,j] % 6 == 1 && by_white == fs.IsWhite(i,j))
  			return true;
  		  if (Cells[i,j] != -1)
  			break;
  		}  	  
  	  
  		i = x; j = y;
  		while (true)
  		{
  		  i--;
  		  j++;
  		  if (i < 0 || j > 7)
  			break;
  		  if (Cells[i,j] % 6 == 1 && by_white == fs.IsWhite(i,j))
  			return true;
  		  if (Cells[i,j] != -1)
  			break;
  		}  	  

  	  }

  	  return false;
  	}

  	/// <summary>
  	/// Checks the eight neighbouring cells for kind 0 of the attacking colour, with a bounds guard
  	/// for each direction.
  	/// </summary>
  	internal bool UnderAttackByKing(sbyte x, sbyte y, bool by_white)
  	{
  	  var jq = this;
  	  var result =
  		x >= 1 && Cells[x-1, y+0] % 6 == 0 && by_white == jq.IsWhite((sbyte)(x-1),(sbyte)(y+0)) ||
  		x <= 6 && Cells[x+1, y+0] % 6 == 0 && by_white == jq.IsWhite((sbyte)(x+1),(sbyte)(y+0)) ||
  		y >= 1 && Cells[x+0, y-1] % 6 == 0 && by_white == jq.IsWhite((sbyte)(x+0),(sbyte)(y-1)) ||
  		y <= 6 && Cells[x+0, y+1] % 6 == 0 && by_white == jq.IsWhite((sbyte)(x+0),(sbyte)(y+1)) ||
  		x <= 6 && y <= 6 && Cells[x+1, y+1] % 6 == 0 && by_white == jq.IsWhite((sbyte)(x+1), (sbyte)(y+1)) ||
  		x <= 6 && y >= 1 && Cells[x+1, y-1] % 6 == 0 && by_white == jq.IsWhite((sbyte)(x+1), (sbyte)(y-1)) ||
  		x >= 1 && y >= 1 && Cells[x-1, y-1] % 6 == 0 && by_white == jq.IsWhite((sbyte)(x-1), (sbyte)(y-1)) ||
  		x >= 1 && y <= 6 && Cells[x-1, y+1] % 6 == 0 && by_white == jq.IsWhite((sbyte)(x-1), (sbyte)(y+1));
  	  return result;
  	}

	internal bool UnderAttack(sbyte x, sbyte y, bool by_white)
	{
  	  // The chain stops at the first piece kind that attacks.
  	  return UnderAttackByPawn(x,y,by_white) ||
  		UnderAttackByRook(x,y,by_white) ||
  		UnderAttackByKnight(x,y,by_white) ||
  		UnderAttackByBishop(x,y,by_white) ||
  		UnderAttackByQueen(x,y,by_white) ||
  		UnderAttackByKing(x,y,by_white);
 	}

  	/// <summary>
  	/// Each generator holds a reference to this board and the square, not a copy of the grid.
  	/// </summary>
  	internal IEnumerable<Move> GetAllMovesForPawn(sbyte x, sbyte y)
    {
      return new PawnMoveEnumerator(){x=x, y=y, board=this};
	}
  	internal IEnumerable<Move> GetAllMovesForRook(sbyte x, sbyte y)
    {
      return new RookMoveEnumerator(){x=x, y=y, board=this};
	}
  	internal IEnumerable<Move> GetAllMovesForKnight(sbyte x, sbyte y)
    {
      return new KnightMoveEnumerator(){x=x, y=y, board=this};
	}
  	internal IEnumerable<Move> GetAllMovesForBishop(sbyte x, sbyte y)
    {
      return new BishopMoveEnumerator(){x=x, y=y, board=this};
	}
  	internal IEnumerable<Move> GetAllMovesForQueen(sbyte x, sbyte y)
    {
      Board b = this;
      // A queen's moves are the rook moves followed by the bishop moves from the same square.
      return PABCSystem_implementation______.PABCSystem_implementation______.Concat<Move>(b.GetAllMovesForRook(x,y), b.GetAllMovesForBishop(x,y));
	}
  	internal IEnumerable<Move> GetAllMovesForKing(sbyte x, sbyte y)
    {
      return new KingMoves(){x=x, y=y, board=this};
	}

  	/// <summary>
  	/// Chooses the generator by code % 6; an empty cell gives -1, falls to default and returns no
  	/// moves.
  	/// </summary>
  	internal IEnumerable<Move> GetAllMoves(sbyte x, sbyte y)
  	{
  	  Board b = this;
  	  switch (Cells[x,y] % 6)
  	  {
  	  case 0: return b.GetAllMovesForKing(x,y);
  	  case 1: return b.GetAllMovesForQueen(x,y);
  	  case 2: return b.GetAllMovesForBishop(x,y);
  	  case 3: return b.GetAllMovesForKnight(x,y);
  	  case 4: return b.GetAllMovesForRook(x,y);
  	  case 5: return b.GetAllMovesForPawn(x,y);
  	  default: return new Move[0];
  	  }
  	}

  	/// <summary>
  	/// Covers the whole board; FinishMove relies on it to tell whether any move remains.
  	/// </summary>
  	internal IEnumerable<Move> GetAllMoves()
    {
      return new AllMoves(){board=this};
	}


  	/// <summary>
  	/// Each inner row is one file x, listed from y 0 to y 7, so black's pieces and pawns fill y 0
  	/// and 1 and white's fill y 6 and 7, with the kings at x 4. The constructor has already set all
  	/// flags and white to move.
  	/// </summary>
  	internal static Board GetStartBoard()
  	{
  	  Board b = new Board();
  	  b.Cells = new sbyte[,]
  	  {
  		{10, 11, -1, -1, -1, -1, 05, 04},
  		{09, 11, -1, -1, -1, -1, 05, 03},
  		{08, 11, -1, -1, -1, -1, 05, 02},
  		{07, 11, -1, -1, -1, -1, 05, 01},
  		{06, 11, -1, -1, -1, -1, 05, 00},
  		{08, 11, -1, -1, -1, -1, 05, 02},
  		{09, 11, -1, -1, -1, -1, 05, 03},
  		{10, 11, -1, -1, -1, -1, 05, 04}};
  	  return b;
  	}
	
  }
  //Конецц - Класы - Доска - Класс доски
  //Конецц - Класы

  [BoardDataAttribute]
  public class BoardData
  {
	/// <summary>
	/// Appends the items' text and a line end to the file.
	/// </summary>
	public static void WriteToFile(string fileName, params object[] obj)
	{
	  File.AppendAllText(fileName, string.Concat(obj) + Environment.NewLine);
	}

	/// <summary>
	/// Logs the items to Errors.txt on a thread of its own, so the caller goes on at once.
	/// </summary>
	public static void SaveError(params object[] obj)
	{
	  // The items array goes to the logger as is, and its text is built only when the thread runs.
	  new Thread(new ErrorLogger(obj).WriteErrorLog).Start();
	}
  }

  public class BoardDataAttribute : System.Attribute
  {
  }
}


namespace BoardData_implementation______{

  /// <summary>
  /// Holds the items of one error entry and writes them on whichever thread calls WriteErrorLog.
  /// </summary>
  public class ErrorLogger
  {
    public object[] obj;
    public ErrorLogger(object[] _obj)
    {
    	obj = _obj;
    }
    protected internal ErrorLogger()
    {
    }
    public void Beep()
    {
		// Sounds 1000 Hz for one second.
		Console.Beep(1000,1000);
    }
    public void WriteErrorLog()
    {
      // The beep runs on its own thread so the one-second tone does not hold up the write.
      new Thread(Beep).Start();
		// A missing file first gets a header line with the start time, written before the first
		// entry.
		if(!File.Exists("Errors.txt"))
		{
		  BoardData.BoardData.WriteToFile("Errors.txt", new object[]{"Started|", BoardData_implementation______.StartTime});
		}
      bool writing = true;
      int tries = 0;
      // Tries the write up to ten times, a tenth of a second apart, then lets the last failure through.
      while(writing)
      {
        try
        {
        // Each entry is the current time, a '|' separator and then the items, joined into one line
        // by WriteToFile.
        BoardData.BoardData.WriteToFile("Errors.txt", PABCSystem_implementation______.PABCSystem_implementation______.Concat<object>(new object[]{DateTime.Now, '|'}, obj));
        writing = false;
        }
        catch(Exception) when (++tries < 10)
        {
        Thread.Sleep(100);
        }
        
  	  }
    }
  }

  //Начало - Класы - Доска - Простой ход
  public class SimpleMove: BoardData.Move
  {
  	internal sbyte fromX;
  	internal sbyte fromY;
  	internal sbyte toX;
  	internal sbyte toY;

  	/// <summary>
  	/// Flags and the en passant file are set from the piece on the source square before it moves,
  	/// because the square is empty afterwards. Whatever stood on the target is overwritten, which
  	/// is how a capture removes a piece. Without look_for_GE the side to move is not flipped.
  	/// </summary>
  	internal override void UseOn(BoardData.Board b, bool look_for_GE)
  	{
      b.StartMove();

  	  //Устанавливаем признак того, что игрок
  	  //сделал ход6 тура назад, чтобы его можно
  	  //было сделать на проходе
  	  switch (b.Cells[fromX, fromY])
  	  {
	 	case 00: ////white_king
	 	  b.wko = false;
	 	  break;
	 	case 06: ////black_king
	 	  b.bko = false;
	 	  break;
	 	case 04: ////white_rooks
	 	  // Only a rook leaving y 7 at x 0 clears wlro, and only one leaving at x 7 clears wrro.
	 	  if (fromY == 7)
	 	  {
	 		if (fromX == 0)
	 		  b.wlro = false;
	 		else if (fromX == 7)
	 		  b.wrro = false;
	 	  }
	 	  break;
	 	case 10: ////black_rooks
	 	  if (fromY == 0)
	 	  {
	 		if (fromX == 0)
	 		  b.blro = false;
	 		else if (fromX == 7)
	 		  b.brro = false;
	 	  }
	 	  break;
	 	case 05: ////white_pawns
	 	  // A white pawn going from y 6 to y 4 is the two-square step, so its file is recorded for
	 	  // en passant.
	 	  if (fromY == 6 && toY == 4) b.EnPassantFile = fromX;
	 	  break;
  	 	case 11: ////black_pawns
	 	  if (fromY == 1 && toY == 3) b.EnPassantFile = fromX;
	 	  break;
	  }
	
  	  //Перевод фигуры на новую позицию
  	  b.Cells[toX, toY] = b.Cells[fromX, fromY];
  	  //Удаление фигуры с прежней позиции
  	  b.Cells[fromX, fromY] = -01;
  	  if (look_for_GE)
  	  {
  	    b.FinishMove();
  	  }
  	}

  	public override string ToString()
  	{
  	  // Fills a five-character template with letter 'A' plus x and digit '8' minus y, so (4,6) to
  	  // (4,4) gives "E2-E4".
  	  var ss = "  -  ".ToArray();
  	  ss[00] = (char)(65 + fromX);
  	  ss[01] = (char)(56 - fromY);
  	  ss[03] = (char)(65 + toX);
  	  ss[04] = (char)(56 - toY);
  	  return new string(ss);
  	}

  	internal override IEnumerable<Tuple<int, int, byte>> GetAllColoredTiles()
  	{
  	  // A simple move marks only its target square.
  	  return PABCSystem.PABCSystem.Arr(Tuple.Create((int)toX, (int)toY, SimpleKind));
  	}

  	internal override bool IsEndPos(int x, int y)
  	{
  	  return x == toX && y == toY;
  	}

  	internal override void Save(BinaryWriter bw)
  	{
  	  throw new Exception();
	}

	public SimpleMove(sbyte fx, sbyte fy, sbyte tx, sbyte ty)
	{
	  fromX = fx;
	  fromY = fy;
	  toX = tx;
	  toY = ty;
	}

	protected internal SimpleMove()
	{
	}
	
	public override int GetHashCode()
	{
	  // Packs the four coordinates into one byte each, with fromX highest; (4,6) to (4,4) gives
	  // 0x04060404. Coordinates within 0..7 give distinct values for distinct moves.
	  return (byte)fromX << 24 | (byte)fromY << 16 | (byte)toX << 08 | (byte)toY;
	}
  }
  //Конецц - Класы - Доска - Простой ход
  //Конецц - Класы
  }
