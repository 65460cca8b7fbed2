using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BoardData;
using BoardData_implementation______;
using PABCSystem;
using Xunit;

// The program's parts share static state (Bot.bots, the cursor, the working directory).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    /// <summary>An empty board with the given pieces, white to move, castling no longer allowed.</summary>
    internal static Board Setup(params (int x, int y, sbyte code)[] pieces)
    {
        var b = Board.GetStartBoard();
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                b.Cells[x, y] = -1;
        foreach (var p in pieces) b.Cells[p.x, p.y] = p.code;
        b.wko = b.bko = false;
        return b;
    }

    static string[] Moves(Board b, int x, int y) =>
        b.GetAllMoves((sbyte)x, (sbyte)y).Select(m => m.ToString()).OrderBy(s => s).ToArray();

    static string[] Sorted(params string[] moves) => moves.OrderBy(s => s).ToArray();

    [Fact]
    public void SlidingPiecesStopAtTheFirstPieceAndTakeOnlyOpponents()
    {
        // White rook D4, own pawn D6, black pawn F4.
        var b = Setup((3, 4, 4), (3, 2, 5), (5, 4, 11));
        Assert.Equal(Sorted("D4-D5", "D4-D3", "D4-D2", "D4-D1", "D4-C4", "D4-B4", "D4-A4", "D4-E4", "D4-F4"), Moves(b, 3, 4));

        // Black bishop D4, own pawn B6, white pawn F2.
        b = Setup((3, 4, 8), (1, 2, 11), (5, 6, 5));
        Assert.Equal(Sorted("D4-C5", "D4-E5", "D4-F6", "D4-G7", "D4-H8", "D4-C3", "D4-B2", "D4-A1", "D4-E3", "D4-F2"), Moves(b, 3, 4));

        // A queen has the rook's moves, then the bishop's.
        b = Setup((3, 4, 1));
        var queen = b.GetAllMoves(3, 4).Select(m => m.ToString()).ToArray();
        Assert.Equal(b.GetAllMovesForRook(3, 4).Concat(b.GetAllMovesForBishop(3, 4)).Select(m => m.ToString()), queen);
        Assert.Equal(27, queen.Length);
    }

    [Fact]
    public void KnightJumpsOntoEmptyOrOpponentSquaresOnTheBoard()
    {
        // White knight A1, own pawn C2, black pawn B3.
        var b = Setup((0, 7, 3), (2, 6, 5), (1, 5, 11));
        Assert.Equal(new[] { "A1-B3" }, Moves(b, 0, 7));
        Assert.Equal(8, Moves(Setup((3, 4, 9)), 3, 4).Length);
    }

    [Fact]
    public void PawnStepsDoubleStepsAndTakesDiagonally()
    {
        // White pawn E2, black knight D3, white knight F3.
        var b = Setup((4, 6, 5), (3, 5, 9), (5, 5, 3));
        Assert.Equal(Sorted("E2-E3", "E2-E4", "E2-D3"), Moves(b, 4, 6));
        // Black pawn E7 moves the other way; a piece two squares ahead stops the double step.
        b = Setup((4, 1, 11), (4, 3, 5));
        Assert.Equal(new[] { "E7-E6" }, Moves(b, 4, 1));
        // A piece right ahead blocks the pawn, and it never takes straight ahead.
        b = Setup((4, 6, 5), (4, 5, 11));
        Assert.Empty(Moves(b, 4, 6));
    }

    [Fact]
    public void PawnOnItsLastRowIsPromoted()
    {
        var b = Setup((4, 7, 0), (0, 0, 5), (7, 3, 6));
        var moves = b.GetAllMoves(0, 0).ToList();
        Assert.Equal(new[] { "A8=R", "A8=N", "A8=B", "A8=Q" }, moves.Select(m => m.ToString()));
        Assert.All(moves, m => Assert.True(m.IsPromotion()));
        moves.Single(m => m.IsEndPos(5, -1)).UseOn(b, true);
        Assert.Equal(1, b.Cells[0, 0]);
        // A black pawn becomes a black piece.
        b = Setup((0, 7, 11));
        Assert.Equal(new sbyte[] { 10, 9, 8, 7 }, b.GetAllMoves(0, 7).Cast<Promotion>().Select(p => p.PromotedPiece));
    }

    [Fact]
    public void CastlingNeedsAnUnmovedKingAndUnattackedPath()
    {
        var b = Setup((4, 7, 0), (0, 7, 4), (7, 7, 4), (4, 0, 6));
        b.ResetState();
        var castlings = b.GetAllMoves(4, 7).OfType<Castling>().Select(m => m.ToString());
        Assert.Equal(new[] { "0-0-0", "0-0" }, castlings);

        // A black rook on the F file attacks F1, which the king passes on the king's side.
        b = Setup((4, 7, 0), (0, 7, 4), (7, 7, 4), (4, 0, 6), (5, 0, 10));
        b.ResetState();
        Assert.Equal(new[] { "0-0-0" }, b.GetAllMoves(4, 7).OfType<Castling>().Select(m => m.ToString()));

        b = Setup((4, 7, 0), (0, 7, 4), (7, 7, 4), (4, 0, 6));
        b.ResetState();
        b.GetAllMoves(4, 7).OfType<Castling>().Last().UseOn(b, true);
        Assert.Equal(0, b.Cells[6, 7]);
        Assert.Equal(4, b.Cells[5, 7]);
        Assert.Equal(-1, b.Cells[7, 7]);

        // A king that has moved and come back may not castle.
        b = Setup((4, 7, 0), (0, 7, 4), (7, 7, 4), (4, 0, 6));
        b.ResetState();
        new SimpleMove(4, 7, 4, 6).UseOn(b, true);
        new SimpleMove(4, 0, 4, 1).UseOn(b, true);
        new SimpleMove(4, 6, 4, 7).UseOn(b, true);
        new SimpleMove(4, 1, 4, 0).UseOn(b, true);
        Assert.Empty(b.GetAllMoves(4, 7).OfType<Castling>());
    }

    [Fact]
    public void EnPassantOnlyRightAfterTheDoubleStep()
    {
        // White pawn E5, black pawn D7, black to move.
        var b = Setup((4, 7, 0), (4, 3, 5), (3, 1, 11), (4, 0, 6));
        b.white_move = false;
        new SimpleMove(3, 1, 3, 3).UseOn(b, true);
        var ep = b.GetAllMoves().OfType<EnPassant>().Single();
        Assert.Equal("E5-D6e.p.", ep.ToString());
        var taken = b.Copy();
        ep.UseOn(taken, true);
        Assert.Equal(5, taken.Cells[3, 2]);
        Assert.Equal(-1, taken.Cells[3, 3]);

        new SimpleMove(4, 7, 5, 7).UseOn(b, true);
        new SimpleMove(4, 0, 5, 0).UseOn(b, true);
        Assert.Empty(b.GetAllMoves().OfType<EnPassant>());
    }

    [Fact]
    public void MovesThatLeaveTheKingAttackedAreDropped()
    {
        // White bishop E2 pinned to its king E1 by a black rook on E8.
        var b = Setup((4, 7, 0), (4, 6, 2), (4, 0, 10), (0, 0, 6));
        Assert.NotEmpty(b.GetAllMoves(4, 6));
        Assert.Empty(BoardData_implementation______.BoardData_implementation______.OnlyAllowed(b.GetAllMoves(4, 6), b.Copy()));
        Assert.All(b.GetAllMoves(), m => Assert.StartsWith("E1", m.ToString()));

        // The king in check; the white rook's first move blocks it, and only that one: each trial
        // starts from the board as it was.
        b = Setup((4, 7, 0), (5, 3, 4), (4, 0, 10), (0, 0, 6));
        var allowed = BoardData_implementation______.BoardData_implementation______.OnlyAllowed(b.GetAllMoves(5, 3), b.Copy());
        Assert.Equal(new[] { "F5-E5" }, allowed.Select(m => m.ToString()));
    }

    [Fact]
    public void MateAndStalemateEndTheGame()
    {
        // Back rank: black king H8 behind its pawns, white rook A1 to A8.
        var b = Setup((4, 7, 0), (0, 7, 4), (7, 0, 6), (6, 1, 11), (7, 1, 11));
        var mate = Assert.Throws<MateGE>(() => new SimpleMove(0, 7, 0, 0).UseOn(b, true));
        Assert.Equal("Победили белые", mate.ToString());

        // Black king H8, white king F7, white queen G5 to G6.
        b = Setup((5, 1, 0), (6, 3, 1), (7, 0, 6));
        var draw = Assert.Throws<DrawGE>(() => new SimpleMove(6, 3, 6, 2).UseOn(b, true));
        Assert.Equal("Ничья", draw.ToString());
    }

    [Fact]
    public void SaveErrorWritesTheStartTimeThenTheError()
    {
        File.Delete("Errors.txt");
        BoardData.BoardData.SaveError(new InvalidOperationException("lost piece"));
        for (int i = 0; i < 100 && !(File.Exists("Errors.txt") && File.ReadAllText("Errors.txt").Contains("lost piece")); i++)
            Thread.Sleep(50);
        var lines = File.ReadAllLines("Errors.txt");
        Assert.StartsWith("Started|", lines[0]);
        Assert.Contains("|System.InvalidOperationException: lost piece", lines[1]);
    }

    [Fact]
    public void ErrorLogGivesUpOnAFileThatStaysLocked()
    {
        var dir = Environment.CurrentDirectory;
        Environment.CurrentDirectory = BotTests.TempDir();
        try
        {
            using (File.Open("Errors.txt", FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                var log = Task.Run(() => Assert.ThrowsAny<IOException>(new ErrorLogger(new object[] { "lost piece" }).WriteErrorLog));
                Assert.True(log.Wait(TimeSpan.FromSeconds(20)));
            }
        }
        finally
        {
            Environment.CurrentDirectory = dir;
        }
    }

    [Fact]
    public void RuntimeFilesAndConverterWork()
    {
        Assert.Equal(4, new TypedFile(typeof(int)).ElementSize);
        Assert.Equal(6, new TypedFile(typeof(int), 2).ElementSize);
        Assert.Equal("file of System.Int32", new TypedFile(typeof(int)).ToString());
        Assert.Equal("file", new BinaryFile().ToString());
        PABCSystem_implementation______.Converter<int, string>.TargetSize = 4;
        Assert.Equal("42", new PABCSystem_implementation______.Converter<int, string>(i => i.ToString()).Convert(42));
    }
}
