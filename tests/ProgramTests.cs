using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoardData;
using BotData;
using Xunit;
using static GData.GData;

public class ProgramTests : IDisposable
{
    readonly string oldDir = Environment.CurrentDirectory;

    public ProgramTests()
    {
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        Bot.bots.Clear();
        Program.RecordName = "rec";
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = oldDir;
        Bot.CoresUsed = 1;
    }

    static double[] Values(IEnumerable<Bot> bots) =>
        bots.Select(b => b.brain.Calc(Board.GetStartBoard(), true)).OrderBy(v => v).ToArray();

    [Fact]
    public void NewRecordIsSavedAsGenerationZeroAndContinued()
    {
        // An empty name and the unknown network type 3 are asked again.
        Console.SetIn(new StringReader("\nrec\n3\n2\n"));
        Program.NewRecord();
        Assert.Equal(100, Bot.bots.Count);
        Assert.Equal(100, Directory.GetFiles(Path.Combine("Records", "rec", "0", "Bots")).Length);
        var saved = Values(Bot.bots);
        Bot.bots.Clear();
        Program.ContinueRecord("rec");
        Assert.Equal(0, Program.Generation);
        Assert.Equal(saved, Values(Bot.bots));
    }

    [Fact]
    public void GenerationStepSavesBestBotsAndTheNextBots()
    {
        BotTests.ZeroBot();
        BotTests.ZeroBot();
        Bot.CoresUsed = 2;
        Program.Generation = 0;
        Program.NextGeneration();
        Assert.NotEmpty(Directory.GetFiles(Path.Combine("Records", "rec", "0", "Best Bots")));
        Assert.Equal(1, Program.Generation);
        var next = Values(Bot.bots);
        Bot.bots.Clear();
        Program.ContinueRecord("rec");
        Assert.Equal(1, Program.Generation);
        Assert.Equal(next, Values(Bot.bots));
    }

    /// <summary>
    /// Plays a game in which Enter is pressed at the given cells, one a poll, and the script's end
    /// stops the game; lit gets the lit tiles and the cursor's top row as each press comes.
    /// </summary>
    static string Play(Board b, List<string> lit, params (int x, int y)[] presses)
    {
        var script = new Queue<(int x, int y)>(presses);
        return Program.PlayGame(BotTests.ZeroBot(), true, b, () =>
        {
            lit.Add(string.Join(" ", HighlightedTiles) + "|" + CursorMinY);
            if (script.Count == 0) throw new EndOfStreamException();
            (CursorX, CursorY) = script.Dequeue();
            return true;
        });
    }

    [Fact]
    public void PlayerPicksAPieceAndPlaysItThenTheBotAnswers()
    {
        var b = Board.GetStartBoard();
        var lit = new List<string>();
        // E2 picked, dropped by Enter on A8, then D2 picked and played to D4.
        Assert.Throws<EndOfStreamException>(() => Play(b, lit, (4, 6), (0, 0), (3, 6), (3, 4)));
        Assert.Equal(new[] { "|0", "(4, 5, 1) (4, 4, 1)|0", "|0", "(3, 5, 1) (3, 4, 1)|0", "|0" }, lit);
        Assert.Equal(5, b.Cells[3, 4]);
        Assert.Equal(5, b.Cells[4, 6]);
        // The bot has answered: a black piece stands where none stood.
        Assert.True(b.white_move);
        Assert.Contains(Enumerable.Range(0, 64), i => b.Cells[i % 8, i / 8] > 5 && Board.GetStartBoard().Cells[i % 8, i / 8] == -1);
    }

    [Fact]
    public void PromotionIsPickedOnTheSelectorRow()
    {
        var b = RulesTests.Setup((4, 7, 0), (0, 0, 5), (7, 3, 6));
        var lit = new List<string>();
        Assert.Throws<EndOfStreamException>(() => Play(b, lit, (0, 0), (3, -1)));
        Assert.Equal("(0, 0, 4) (0, 0, 4) (0, 0, 4) (0, 0, 4)|-1", lit[1]);
        // The knight, and the selector row closed with the cursor back on the board.
        Assert.Equal(3, b.Cells[0, 0]);
        Assert.Equal("|0", lit[2]);
        Assert.Equal(0, CursorY);
    }

    [Fact]
    public void MateEndsTheGameWithTheWinner()
    {
        var b = RulesTests.Setup((4, 7, 0), (0, 7, 4), (7, 0, 6), (6, 1, 11), (7, 1, 11));
        Assert.Equal("Победили белые", Play(b, new List<string>(), (0, 7), (0, 0)));
    }
}
