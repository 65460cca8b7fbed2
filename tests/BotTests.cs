using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BoardData;
using BotData;
using NEAT_NNData;
using NNData;
using Xunit;

public class BotTests
{
    /// <summary>A NEAT_NN bot whose only node has the given bias and zero weights: it scores every position at that value.</summary>
    internal static Bot ConstantBot(double value)
    {
        var bot = new Bot(2);
        var node = ((NEAT_NN)bot.brain).Nodes;
        node[0].Bias = value;
        Array.Clear(node[0].Weights, 0, node[0].Weights.Length);
        return bot;
    }

    internal static Bot ZeroBot() => ConstantBot(0);

    internal static string TempDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void SavedBotLoadsBackWithTheSameNetwork(ushort type)
    {
        var bot = new Bot(type);
        if (type == 2) for (int i = 0; i < 5; i++) bot = new Bot(bot);
        var board = Board.GetStartBoard();
        new BoardData_implementation______.SimpleMove(4, 6, 4, 4).UseOn(board, true);
        var file = Path.Combine(TempDir(), "bot");
        bot.Save(file);
        var loaded = new Bot(file);
        Assert.Equal(bot.brain.GetType(), loaded.brain.GetType());
        Assert.Equal(bot.brain.Calc(board, true), loaded.brain.Calc(board, true));
        Assert.Equal(bot.brain.Calc(board, false), loaded.brain.Calc(board, false));
    }

    [Fact]
    public void UnknownNetworkTypeIsRefused()
    {
        var file = Path.Combine(TempDir(), "bot");
        File.WriteAllBytes(file, new byte[] { 3, 0, 1, 0 });
        var e = Assert.Throws<UnsupportedNNVesionException>(() => new Bot(file));
        Assert.Contains("#3", e.Message);
        Assert.Throws<UnsupportedNNVesionException>(() => new Bot((ushort)0));
    }

    [Fact]
    public void BotsAndBestBotsLoadFromAGenerationFolder()
    {
        var dir = TempDir();
        Directory.CreateDirectory(Path.Combine(dir, "Bots"));
        Directory.CreateDirectory(Path.Combine(dir, "Best Bots"));
        for (int i = 0; i < 3; i++) new Bot(2).Save(Path.Combine(dir, "Bots", i.ToString()));
        new Bot(2).Save(Path.Combine(dir, "Best Bots", "0"));
        Bot.bots.Clear();
        Bot.InitFrom(dir);
        Assert.Equal(3, Bot.bots.Count);
        Bot.bots.Clear();
        Bot.LoadFrom(dir);
        Assert.Single(Bot.bots);
    }

    [Fact]
    public void GameOfRepeatingBotsEndsInADraw()
    {
        Bot.CurrentBoards = new Board[1];
        var clock = Stopwatch.StartNew();
        Assert.Equal(0, Bot.PlayOneGame(ZeroBot(), ZeroBot(), 0));
        // It ends within a few seconds; played to its 249th turn it takes about 40 s.
        Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), clock.Elapsed.ToString());
    }

    [Fact]
    public void BotAvoidsAMateAgainstItAndADrawWhileAhead()
    {
        // Every position the search reaches scores 1, above a draw's 0.
        var bot = ConstantBot(1);
        // White rook E4 shields its king G1 from the black rook E8: its first move, E4-D4, lets Re1
        // mate.
        var b = RulesTests.Setup((4, 4, 4), (6, 7, 0), (5, 6, 5), (6, 6, 5), (7, 6, 5), (4, 0, 10), (7, 0, 6));
        Assert.Equal("E4-D4", b.GetAllMoves().First().ToString());
        Assert.NotEqual("E4-D4", bot.DecideMove(b, true).ToString());
        // Black king H8, white king F7: the white knight's first move, E8-F6, stalemates.
        b = RulesTests.Setup((7, 0, 6), (5, 1, 0), (4, 0, 3));
        Assert.Equal("E8-F6", b.GetAllMoves().First().ToString());
        Assert.NotEqual("E8-F6", bot.DecideMove(b, true).ToString());
    }

    [Fact]
    public void TournamentEndsWhenAGameThrows()
    {
        Bot.bots.Clear();
        Bot.CoresUsed = 1;
        // A bot without a network throws in its first move decision.
        new Bot(2).brain = null;
        new Bot(2).brain = null;
        Assert.True(Task.Run(Bot.Tournament).Wait(TimeSpan.FromSeconds(20)));
    }
}
