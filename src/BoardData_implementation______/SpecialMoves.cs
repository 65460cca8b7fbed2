/*
 * Defines the special moves castling, en passant and promotion as BoardData.Move subclasses, plus
 * a checker that tries a move on a board. Each move applies itself in UseOn: it calls b.StartMove,
 * edits Cells, and calls b.FinishMove only when look_for_GE is true. Each move can also describe
 * itself as text, list the cells to colour with a kind byte, and say whether a chosen cell
 * completes it. Cells hold -1 for empty and piece codes otherwise, with black codes six above the
 * matching white ones.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace BoardData_implementation______
{
  ///<summary>
  ///Информация о рокировке
  ///</summary>
  public class Castling : BoardData.Move
  {
    internal bool white;
    
    internal bool left;
    
    /// <summary>
    /// InitTables rebuilds these shared templates on every construction. Each instance keeps its
    /// own copies in the Tiles fields, which are what GetAllColoredTiles returns.
    /// </summary>
    internal static Tuple<int, int, byte>[] WhiteLeftTemplate;
    
    internal Tuple<int, int, byte>[] WhiteLeftTiles;
    
    internal static Tuple<int, int, byte>[] WhiteRightTemplate;
    
    internal Tuple<int, int, byte>[] WhiteRightTiles;
    
    internal static Tuple<int, int, byte>[] BlackLeftTemplate;
    
    internal Tuple<int, int, byte>[] BlackLeftTiles;
    
    internal static Tuple<int, int, byte>[] BlackRightTemplate;
    
    internal Tuple<int, int, byte>[] BlackRightTiles;
    
    public void InitTables()
    {
      // When the array is null, Array.Resize creates it with three slots, so the first call
      // allocates it and later calls leave its length at three.
      Array.Resize(ref WhiteLeftTemplate, 3);
      // Each tuple is (x, y, colour kind): SimpleKind marks the king's landing cell, CastlingKind
      // the rook's start and landing cells. White castles on row 7, black on row 0.
      WhiteLeftTemplate[0] = Tuple.Create(2, 7, SimpleKind);
      WhiteLeftTemplate[1] = Tuple.Create(0, 7, CastlingKind);
      WhiteLeftTemplate[2] = Tuple.Create(3, 7, CastlingKind);
      
      // ToArray makes a separate array holding the same tuples, so this instance's list does not
      // share the static array.
      this.WhiteLeftTiles = WhiteLeftTemplate.ToArray();
      
      Array.Resize(ref WhiteRightTemplate, 3);
      WhiteRightTemplate[0] = Tuple.Create(6, 7, SimpleKind);
      WhiteRightTemplate[1] = Tuple.Create(7, 7, CastlingKind);
      WhiteRightTemplate[2] = Tuple.Create(5, 7, CastlingKind);
      
      this.WhiteRightTiles = WhiteRightTemplate.ToArray();
      
      Array.Resize(ref BlackLeftTemplate, 3);
      BlackLeftTemplate[0] = Tuple.Create(2, 0, SimpleKind);
      BlackLeftTemplate[1] = Tuple.Create(0, 0, CastlingKind);
      BlackLeftTemplate[2] = Tuple.Create(3, 0, CastlingKind);
      
      this.BlackLeftTiles = BlackLeftTemplate.ToArray();
      
      Array.Resize(ref BlackRightTemplate, 3);
      BlackRightTemplate[0] = Tuple.Create(6, 0, SimpleKind);
      BlackRightTemplate[1] = Tuple.Create(7, 0, CastlingKind);
      BlackRightTemplate[2] = Tuple.Create(5, 0, CastlingKind);
      
      this.BlackRightTiles = BlackRightTemplate.ToArray();
    }
    
    /// <summary>
    /// Writes the king code at kingX and the rook code at rookToX on the back row: 0 and 4 for
    /// white, 6 and 10 for black. It then empties the rook's start cell and column 4. Left castling
    /// uses king column 2 and moves the rook from 0 to 3; right castling uses king column 6 and
    /// moves the rook from 7 to 5.
    /// </summary>
    internal override void UseOn(BoardData.Board b, bool look_for_GE)
    {
      b.StartMove();
      int kingX, rookToX, rookFromX;
      if (left)
      {
        kingX = 2;
        rookToX = 3;
        rookFromX = 0;
      }
      else
      {
        kingX = 6;
        rookToX = 5;
        rookFromX = 7;
      }
      
      int y;
      if (white)
      {
        y = 7;
        b.wko = false;
        b.Cells[kingX, y] = 0;
        b.Cells[rookToX, y] = 4;
      }
      else
      {
        y = 0;
        b.bko = false;
        b.Cells[kingX, y] = 6;
        b.Cells[rookToX, y] = 10;
      }
      
      b.Cells[rookFromX, y] = -1;
      b.Cells[4, y] = -1;
      
      // LegalMoveChecker.IsLegal passes false, so only the position changes and FinishMove is
      // skipped.
      if (look_for_GE) b.FinishMove();
    }
    
    public override string ToString()
    {
      return left ? "0-0-0" : "0-0";
    }
    
    internal override IEnumerable<Tuple<int, int, byte>> GetAllColoredTiles()
    {
      return left ?
        ( white ? WhiteLeftTiles : BlackLeftTiles ) :
        ( white ? WhiteRightTiles : BlackRightTiles );
    }
    
    /// <summary>
    /// Only the king's landing cell completes the move. For example, white left castling ends at
    /// (2, 7) and black right castling at (6, 0).
    /// </summary>
    internal override bool IsEndPos(int x, int y)
    {
      return ( left ? x == 2 : x == 6 ) && ( white ? y == 7 : y == 0 );
    }
    
    internal override void Save(BinaryWriter bw)
    {
      throw new Exception();
    }
    
    ///Создаёт информацию о рокировке
    public Castling(bool white, bool left)
    {
      // InitTables runs before the flags are set because it only fills the tables and reads
      // neither white nor left.
      InitTables();
      this.white = white;
      this.left = left;
    }
  }
  
  ///<summary>
  ///Информация о взятии на проходе
  ///</summary>
  public class EnPassant : BoardData.Move
  {
    /// <summary>
    /// Columns run 0 to 7 and print as A to H. Rows run from 0, printed as 8, down to 7, printed as
    /// 1.
    /// </summary>
    internal sbyte fromX, fromY, toX, toY;
    
    /// <summary>
    /// The captured pawn stands at (toX, fromY), beside the start cell in the landing column, so
    /// that cell is emptied along with the start.
    /// </summary>
    internal override void UseOn(BoardData.Board b, bool look_for_GE)
    {
      b.StartMove();
      
      b.Cells[toX, toY] = b.Cells[fromX, fromY];
      b.Cells[fromX, fromY] = -1;
      b.Cells[toX, fromY] = -1;
      
      if (look_for_GE) b.FinishMove();
    }
    
    /// <summary>
    /// The text is filled into a fixed template: the column letter is 'A' + x and the rank is '8' -
    /// y. For example, moving from (4, 3) to (3, 2) gives "E5-D6e.p.", because indices 3 and 4
    /// replace both spaces before "e.p.".
    /// </summary>
    public override string ToString()
    {
      var result = "  -  e.p.".ToCharArray();
      result[0] = (char)('A' + fromX);
      result[1] = (char)('8' - fromY);
      result[3] = (char)('A' + toX);
      result[4] = (char)('8' - toY);
      return new string(result);
    }
    
    internal override IEnumerable<Tuple<int, int, byte>> GetAllColoredTiles()
    {
      var result = new Tuple<int, int, byte>[2];
      result[0] = Tuple.Create((int)toX, (int)toY, SimpleKind);
      // SimpleKind marks the landing cell, EnPassantKind the cell of the pawn taken.
      result[1] = Tuple.Create((int)toX, (int)fromY, EnPassantKind);
      return result;
    }
    
    internal override bool IsEndPos(int x, int y)
    {
      return (x == toX) && (y == toY);
    }
    
    internal override void Save(BinaryWriter bw)
    {
      throw new Exception();
    }
    
    public EnPassant(sbyte fx, sbyte fy, sbyte tx, sbyte ty)
    {
      fromX = fx;
      fromY = fy;
      toX = tx;
      toY = ty;
    }
  }
  
  ///<summary>
  ///Хранит информацию о необходимости 
  ///заменить пещку на более сильную
  ///</summary>
  public class Promotion : BoardData.Move
  {
    /// <summary>
    /// x and y give the cell to overwrite. PromotedPiece is the full code written there, and its
    /// remainder mod 6 picks both the letter in ToString and the choice cell in IsEndPos.
    /// </summary>
    internal sbyte x, y, PromotedPiece;
    
    /// <summary>
    /// Only the cell at (x, y) changes; it takes the new code whatever it held before.
    /// </summary>
    internal override void UseOn(BoardData.Board b, bool look_for_GE)
    {
      b.StartMove();
      b.Cells[x, y] = PromotedPiece;
      
      if (look_for_GE) b.FinishMove();
    }
    
    /// <summary>
    /// For example, x = 0, y = 0 and PromotedPiece % 6 == 1 give "A8=Q". A remainder outside 1 to 4
    /// leaves a space after '='.
    /// </summary>
    public override string ToString()
    {
      var result = "  = ".ToCharArray();
      
      result[0] = (char)('A' + x);
      result[1] = (char)('8' - y);
      switch (PromotedPiece % 6)
      {
        case 4: result[3] = 'R'; break;
        case 3: result[3] = 'N'; break;
        case 2: result[3] = 'B'; break;
        case 1: result[3] = 'Q'; break;
      }
      return new string(result);
    }
    
    internal override IEnumerable<Tuple<int, int, byte>> GetAllColoredTiles()
    {
      var result = new Tuple<int, int, byte>[1];
      result[0] = Tuple.Create((int)x, (int)y, PromotionKind);
      return result;
    }
    
    /// <summary>
    /// Matches a cell just off the board, in row -1 or row 8, in the column for the chosen piece: Q
    /// in 5, B in 4, N in 3, R in 2. A rook code of 4 or 10 therefore matches (2, -1) or (2, 8).
    /// Any other remainder never matches.
    /// </summary>
    internal override bool IsEndPos(int x, int y)
    {
      switch (PromotedPiece % 6)
      {
        case 4: return (x == 2) && ((y == -1) || (y == 8));
        case 3: return (x == 3) && ((y == -1) || (y == 8));
        case 2: return (x == 4) && ((y == -1) || (y == 8));
        case 1: return (x == 5) && ((y == -1) || (y == 8));
      }
      return false;
    }
    
    internal override void Save(BinaryWriter bw)
    {
      throw new Exception();
    }
    
    public Promotion(sbyte fx, sbyte fy, sbyte fig)
    {
      x = fx;
      y = fy;
      PromotedPiece = fig;
    }
  }
  
  public class LegalMoveChecker
  {
    public BoardData.Board Board;
    
    public LegalMoveChecker(BoardData.Board _b)
    {
      Board = _b;
    }
    
    /// <summary>
    /// Applies the move without FinishMove, then reports whether the king chosen by
    /// Board.white_move is free of attack. The move stays applied, so every call changes Board.
    /// </summary>
    public bool IsLegal(BoardData.Move a)
    {
      a.UseOn(Board, false);
      return !( Board.white_move ? Board.WKingUnderAttack() : Board.BKingUnderAttack() );
    }
  }
}
