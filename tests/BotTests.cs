using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BoardData;
using BotData;
using NEAT_NNData;
using NNData;
using Xunit;

public class BotTests
{
    /// <summary>A NEAT_NN bot whose only node has a zero bias and zero weights: it scores every position alike.</summary>
    internal static Bot ZeroBot()
    {
        var bot = new Bot(2);
        var node = ((NEAT_NN)bot.brain).Nodes;
        node[0].Bias = 0;
        Array.Clear(node[0].Biases, 0, node[0].Biases.Length);
        return bot;
    }

    static string TempDir()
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
}
