using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BoardData;
using BotData;
using NNData;
using static BoardData_implementation______.BoardData_implementation______;
using static GData.GData;

/// <summary>
/// The program's start: "train [games at once]" trains a population generation after generation,
/// "play" lets a person play the bots of a trained record.
/// </summary>
public static class Program
{
	/// <summary>
	/// Under the working directory; one folder a record, one folder a generation in it.
	/// </summary>
	internal const string RecordsDir = "Records";

	internal static string RecordName;
	internal static int Generation;

	/// <summary>
	/// Fits every text Display shows beside the boards.
	/// </summary>
	static int Width => 30 + RecordName.Length;

	public static void Main(string[] args)
	{
		try
		{
			if (args.Length > 0 && args[0] == "train")
			{
				if (args.Length > 1) Bot.CoresUsed = int.Parse(args[1]);
				Train();
			}
			else if (args.Length > 0 && args[0] == "play") Play();
			else Console.WriteLine("Usage: mono Chess.exe train [games at once] | mono Chess.exe play");
		}
		catch (Exception e)
		{
			BoardData.BoardData.SaveError(e);
		}
	}

	static string ReadLine() => Console.ReadLine() ?? throw new EndOfStreamException("the input has ended");

	/// <summary>
	/// A typed choice among the options by their number; an entry that fits none asks again.
	/// </summary>
	static int Choose(string question, IList<string> options)
	{
		while (true)
		{
			Console.WriteLine(question);
			for (int i = 0; i < options.Count; i++) Console.WriteLine($"{i + 1}: {options[i]}");
			if (int.TryParse(ReadLine(), out int n) && n >= 1 && n <= options.Count) return n - 1;
		}
	}

	static List<string> Records() =>
		Directory.Exists(RecordsDir) ? Directory.GetDirectories(RecordsDir).Select(Path.GetFileName).ToList() : new List<string>();

	internal static string GenerationDir(int generation) => Path.Combine(RecordsDir, RecordName, generation.ToString());

	/// <summary>
	/// The record's highest generation that holds the folder, or -1 when none does.
	/// </summary>
	static int HighestGeneration(string record, string folder) =>
		Directory.GetDirectories(Path.Combine(RecordsDir, record))
			.Where(d => int.TryParse(Path.GetFileName(d), out _) && Directory.Exists(Path.Combine(d, folder)))
			.Select(d => int.Parse(Path.GetFileName(d))).DefaultIfEmpty(-1).Max();

	static void SaveBots(List<Bot> bots, string dir)
	{
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
		Directory.CreateDirectory(dir);
		for (int i = 0; i < bots.Count; i++) bots[i].Save(Path.Combine(dir, i + ".bot"));
	}

	static void Train()
	{
		var records = Records();
		int choice = records.Count == 0 ? 0 :
			Choose("Train:", new[] { "a new record" }.Concat(records.Select(r => "continue " + r)).ToList());
		if (choice == 0) NewRecord();
		else ContinueRecord(records[choice - 1]);
		new Thread(TrainForever).Start();
		ShowTraining();
	}

	/// <summary>
	/// Asks the new record's name and network type, makes the population and saves it as
	/// generation 0.
	/// </summary>
	internal static void NewRecord()
	{
		do
		{
			Console.WriteLine("Name of the new record:");
			RecordName = ReadLine();
		} while (RecordName == "" || Directory.Exists(Path.Combine(RecordsDir, RecordName)));
		while (true)
		{
			Console.WriteLine("Network type (1 SNN, 2 NEAT_NN):");
			if (!ushort.TryParse(ReadLine(), out ushort type)) continue;
			try
			{
				Bot.Init(type);
				break;
			}
			catch (UnsupportedNNVesionException e)
			{
				Bot.bots.Clear();
				Console.WriteLine(e.Message);
			}
		}
		Generation = 0;
		SaveBots(Bot.bots, Path.Combine(GenerationDir(0), "Bots"));
	}

	/// <summary>
	/// Loads the record's highest generation that has its bots.
	/// </summary>
	internal static void ContinueRecord(string record)
	{
		RecordName = record;
		Generation = HighestGeneration(record, "Bots");
		Bot.InitFrom(GenerationDir(Generation));
	}

	static void TrainForever()
	{
		try
		{
			while (true) NextGeneration();
		}
		catch (Exception e)
		{
			BoardData.BoardData.SaveError(e);
		}
	}

	/// <summary>
	/// One generation's tournament and breeding; its best bots are saved, then the next
	/// generation's bots.
	/// </summary>
	internal static void NextGeneration()
	{
		Bot.NextGen();
		SaveBots(Bot.best_of_gen, Path.Combine(GenerationDir(Generation), "Best Bots"));
		Generation++;
		SaveBots(Bot.bots, Path.Combine(GenerationDir(Generation), "Bots"));
	}

	static readonly string[] Results = { "black won", "draw", "white won" };

	static void ShowTraining()
	{
		while (Bot.CurrentBoards == null) Thread.Sleep(100);
		Init();
		while (true)
		{
			Board[] boards = Bot.CurrentBoards;
			int[] results = Bot.LastGEs;
			Display(Width, 0, $"{100 * Bot.CompletedGames / Bot.MaxTotalGames}% of the games done");
			Display(Width, 1, "Record: " + RecordName);
			Display(Width, 2, "Generation: " + Generation);
			for (int i = 0; i < boards.Length; i++)
			{
				DrawBoard(boards[i], 0, i * 10);
				if (results[i] != -2) Display(Width, i * 10 + 4, "Last game: " + Results[results[i] + 1]);
			}
			Thread.Sleep(100);
		}
	}

	static void Play()
	{
		var records = Records().Where(r => HighestGeneration(r, "Best Bots") >= 0).ToList();
		if (records.Count == 0)
		{
			Console.WriteLine("No record has trained bots yet: a record must be trained first (train).");
			return;
		}
		RecordName = records.Count == 1 ? records[0] : records[Choose("Play the bots of:", records)];
		Generation = HighestGeneration(RecordName, "Best Bots");
		Bot.LoadFrom(GenerationDir(Generation));
		var opponents = Bot.bots.ToList();
		Init();
		for (int i = 0; ; i = (i + 1) % opponents.Count)
		{
			string side;
			do
			{
				Display(Width, 5, "Your side (white or black):");
				Display(Width, 6, "");
				Console.SetCursorPosition(10, 6);
				side = ReadLine();
			} while (side != "white" && side != "black");
			bool white = side == "white";
			Display(Width, 5, "");
			Display(Width, 6, "");
			enterHeld = true;
			Display(Width, 4, PlayGame(opponents[i], white, Board.GetStartBoard(), EnterPressed));
			while (!EnterPressed()) Thread.Sleep(10);
			Display(Width, 4, "");
		}
	}

	static bool enterHeld;

	/// <summary>
	/// True once a press of Enter, not while it is held.
	/// </summary>
	static bool EnterPressed()
	{
		bool held = GetKeyState(0x0D) >> 7 == 1;
		bool pressed = held && !enterHeld;
		enterHeld = held;
		return pressed;
	}

	/// <summary>
	/// The person plays white or black against the bot on b, pressing Enter as enter tells; returns
	/// the message of the game's end.
	/// </summary>
	internal static string PlayGame(Bot bot, bool white, Board b, Func<bool> enter)
	{
		try
		{
			for (int tick = 0; ; tick++)
			{
				if (b.white_move != white)
				{
					DrawBoard(b, 0, 0);
					bot.DecideMove(b, !white).UseOn(b, true);
					continue;
				}
				if (tick % 10 == 0)
				{
					Display(Width, 0, "Record: " + RecordName);
					Display(Width, 1, "Generation: " + Generation);
					Display(Width, 2, "You play " + (white ? "white" : "black"));
					DrawPlayerBoard(b, white);
				}
				if (enter()) PlayerEnter(b, white);
				else Thread.Sleep(10);
			}
		}
		catch (Exception e) when (e is MateGE || e is DrawGE)
		{
			DrawBoard(b, 0, 0);
			return e.ToString();
		}
	}

	/// <summary>
	/// The board, and the promotion selector row (R N B Q over files 2 to 5) while it is open.
	/// </summary>
	static void DrawPlayerBoard(Board b, bool white)
	{
		int row = white ? -1 : 8;
		bool open = white ? CursorMinY == -1 : CursorMaxY == 8;
		// Outside files 2 to 5 the cursor does not stay on the selector row.
		if (CursorY == row && (CursorX < 2 || CursorX > 5)) CursorY = white ? 0 : 7;
		DrawBoard(b, 0, 0);
		if (!open) return;
		for (int x = 2; x <= 5; x++)
		{
			Console.SetCursorPosition(1 + x, row + 1);
			Console.BackgroundColor = x == CursorX && CursorY == row ? CursorColor : FrameColor;
			Console.ForegroundColor = ConsoleColor.White;
			Console.Write("RNBQ"[x - 2]);
		}
	}

	static List<Move> selected;

	/// <summary>
	/// Enter at the cursor on the player's turn: picks a piece of the player's side and lights its
	/// moves, or plays the picked piece's move that ends there, or else drops the pick.
	/// </summary>
	internal static void PlayerEnter(Board b, bool white)
	{
		if (selected == null)
		{
			if (CursorY < 0 || CursorY > 7 || b.Cells[CursorX, CursorY] == -1 || b.IsWhite((sbyte)CursorX, (sbyte)CursorY) != white) return;
			selected = OnlyAllowed(b.GetAllMoves((sbyte)CursorX, (sbyte)CursorY), b.Copy());
			HighlightedTiles = selected.SelectMany(m => m.GetAllColoredTiles()).ToList();
			if (selected.Any(m => m.IsPromotion()))
			{
				if (white) CursorMinY = -1;
				else CursorMaxY = 8;
			}
			return;
		}
		Move move = selected.FirstOrDefault(m => m.IsEndPos(CursorX, CursorY));
		selected = null;
		HighlightedTiles.Clear();
		CursorMinY = 0;
		CursorMaxY = 7;
		CursorY = Math.Max(0, Math.Min(7, CursorY));
		move?.UseOn(b, true);
	}
}
