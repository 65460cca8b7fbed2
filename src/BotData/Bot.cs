/*
 * Evolves a population of bots that pick moves by a short minimax search whose leaf positions are
 * rated by each bot's neural network. The static list bots holds the population, and every
 * constructor adds the new bot to it. Tournament plays every bot in two games as white and two as
 * black on several threads. PlayOneGame runs one game by calling DecideMove for each side, and
 * DecideMove rates moves through AssignValue. NextGen runs a tournament, keeps the top scorers of
 * each group of bots sharing an opening move plus mutated copies, then refills the population with
 * children.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using PABCSystem;

using NNData;

using SNNData;

using BoardData;

using NEAT_NNData;

namespace BotData
{
    public sealed class Bot
    {
        /// <summary>
        /// Shared population: constructors append to it, and NextGen replaces it with the survivors
        /// list.
        /// </summary>
        public static List<Bot> bots = new List<Bot>(max_bots);
        
        /// <summary>
        /// Progress counters for the running tournament. Tournament sets the target to two games
        /// per bot, and each game thread increments CompletedGames atomically.
        /// </summary>
        public static int MaxTotalGames = 1;
        public static int CompletedGames = 0;
        /// <summary>
        /// Per-thread slots indexed by thread id: the board of the game in progress, and the last
        /// game result (-2 until that thread finishes a game).
        /// </summary>
        public static Board[] CurrentBoards;
        public static int[] LastGEs;
        /// <summary>
        /// Bots from the groups whose top score equals the best of the generation, filled by
        /// NextGen.
        /// </summary>
        public static List<Bot> best_of_gen = new List<Bot>();
        /// <summary>
        /// Number of game threads Tournament starts; NextGen also uses it to narrow how many top
        /// scorers per group survive.
        /// </summary>
        public static int CoresUsed = 1;
        
        public NN brain;
        /// <summary>
        /// Sum of game results from the last tournament: +1 per win, -1 per loss, 0 per draw. With
        /// all four games played it stays between -4 and 4.
        /// </summary>
        public int last_score;
        /// <summary>
        /// Hash of the move this bot opened with in its latest game as white; NextGen groups bots
        /// by it.
        /// </summary>
        public int FirstMoveHashCode;
        
        internal const int max_bots = 100;
        /// <summary>
        /// Search depth in plies: the bot's move, the reply, the bot's next move, and then the
        /// network rates the board.
        /// </summary>
        internal const int max_move_search_lvl = 3;
        
        /// <summary>
        /// The tag picks the network kind: 1 for SNN, 2 for NEAT_NN, and any other value throws.
        /// </summary>
        public Bot(ushort t)
        {
            bots.Add(this);
            
            switch (t)
            {
                case 1:
                    brain = new SNN();
                    break;
                case 2:
                    brain = new NEAT_NN();
                    break;
                default:
                    throw new UnsupportedNNVesionException(t);
            }
        }
        
        public Bot(string fname)
        {
            bots.Add(this);
            
            using var br = new BinaryReader(File.OpenRead(fname));
            
            // The file starts with a ushort network tag, which NEAT_NN.Save writes first as 2, and
            // NN.Load reads the rest according to it.
            brain = NN.Load(br.ReadUInt16(), br);
        }
        
        /// <summary>
        /// Copy-mutation
        /// </summary>
        public Bot(Bot b1)
        {
            bots.Add(this);
            brain = b1.brain.Mutate();
        }
        
        /// <summary>
        /// Child
        /// </summary>
        public Bot(Bot b1, Bot b2)
        {
            bots.Add(this);
            brain = b1.brain.Mutate(b2.brain);
        }
        
        /// <summary>
        /// Writes only the network; brain.Save includes the tag that the file constructor reads
        /// back.
        /// </summary>
        public void Save(string fname)
        {
            var bw = new BinaryWriter(File.Create(fname));
            brain.Save(bw);
            bw.Flush();
            bw.Close();
        }
        
        /// <summary>
        /// Applies m to b, so callers pass a copy. Odd levels follow the bot's own move and take
        /// the minimum over opponent replies, and even levels take the maximum over the bot's
        /// moves. A mate returns plus or minus infinity by winner, and a draw returns 0.
        /// </summary>
        public double AssignValue(Board b, Move m, bool white, int lvl = 1)
        {
            try
            {
                m.UseOn(b, true);
            }
            catch (MateGE mge)
            {
                return (mge.white_win == white) ? double.PositiveInfinity : double.NegativeInfinity;
            }
            catch (DrawGE)
            {
                return 0;
            }
            
            if (lvl == max_move_search_lvl) return brain.Calc(b, white);//Листик дерева..
            
            else if (lvl % 2 == 0)
            {
                // With no moves to try, the loop is skipped and negative infinity is returned.
                double max = double.NegativeInfinity;
                
                foreach (Move m1 in b.GetAllMoves())
                {
                    // Each child works on its own copy, so sibling moves start from the same
                    // position.
                    double c = AssignValue(b.Copy(), m1, white, lvl + 1);
                    
                    // A forced win cuts the search short, because no other move of the bot's can beat it.
                    if (double.IsPositiveInfinity(c)) return double.PositiveInfinity;
                    if (c > max) max = c;
                }
                
                return max;
            }
            else
            {
                // With no replies to try, positive infinity is returned.
                double min = double.PositiveInfinity;
                
                foreach (Move m1 in b.GetAllMoves())
                {
                    double c = AssignValue(b.Copy(), m1, white, lvl + 1);
                    
                    // An opponent's reply that wins by force decides this branch for the opponent.
                    if (double.IsNegativeInfinity(c)) return double.NegativeInfinity;
                    if (c < min) min = c;
                }
                
                return min;
            }
        }
        
        /// <summary>
        /// Rates each move on a copy of b and keeps the first with the highest value, so ties keep
        /// the earlier move. A move rated positive infinity is returned at once.
        /// </summary>
        public Move DecideMove(Board b, bool white)
        {
            double Max = double.NegativeInfinity;

            Move m;
            
            // The first move seeds Max, so later moves need a strictly greater value to replace
            // it.
            var et = b.GetAllMoves().GetEnumerator();
            et.MoveNext();
            m = et.Current;
            Max = AssignValue(b.Copy(), m, white);
            if (double.IsPositiveInfinity(Max)) return m;
            
            while (et.MoveNext())
            {
                Move m1 = et.Current;
                double n = AssignValue(b.Copy(), m1, white);
                
                if (double.IsPositiveInfinity(n)) return m1;
                if (n > Max)
                {
                    m = m1;
                    Max = n;
                }
            }

            return m;
        }
        
        /// <summary>
        /// b1 plays white and b2 black. Returns 1 for a white win and -1 for a black win. A draw, a
        /// repetition or reaching the turn limit returns 0.
        /// </summary>
        public static int PlayOneGame(Bot b1, Bot b2, int game_id)
        {
            Board b = Board.GetStartBoard();
            Move lm2 = null, lm1 = null, m1 = null, m2 = null, pm1 = null, pm2 = null;
            // Stored in this thread's slot of CurrentBoards while the game runs.
            CurrentBoards[game_id] = b;
            try
            {
                Move m = b1.DecideMove(b, true);
                // Recorded before the move is played; NextGen uses it to group bots by opening.
                b1.FirstMoveHashCode = m.GetHashCode();
                m.UseOn(b, true);
                b2.DecideMove(b, false).UseOn(b, true);
                
                // After the opening pair, each side gets at most 248 more turns; if nothing ends
                // the game, the result is 0.
                for (int i = 1; i <= 248; i++)
                {
                    m = b1.DecideMove(b, true);
                    m.UseOn(b, true);
                    // lm1 and lm2 take each side's move of two turns before, pm1 and pm2 the
                    // one before.
                    lm2 = pm2;
                    pm2 = m2;
                    lm1 = pm1;
                    pm1 = m1;
                    m1 = m;
                    
                    m2 = b2.DecideMove(b, false);
                    m2.UseOn(b, true);
                    // If each side repeats its own move of two turns before (A to B, B to A, then A
                    // to B again), the game is scored as a draw.
                    if (m.IsSameSimpleMove(lm1) && m2.IsSameSimpleMove(lm2)) return 0;
                }
            }
            catch (MateGE mge)
            {
                return mge.white_win ? 1 : -1;
            }
            catch (DrawGE)
            {
                return 0;
            }
            
            return 0;
        }
        
        public static void Tournament()
        {
            CompletedGames = 0;
            // Every game takes one white slot and one black slot. With two of each per bot, N bots
            // give 2N games.
            MaxTotalGames = bots.Count * 2;
            
            // -2 marks a thread that has not finished a game, since results are only -1, 0 or 1.
            LastGEs = PABCSystem.PABCSystem.ArrFill(CoresUsed, -2);
            CurrentBoards = PABCSystem.PABCSystem.ArrFill(CoresUsed, Board.GetStartBoard());
            
            var black_games_left = new Dictionary<Bot, byte>();
            var white_games_left = new Dictionary<Bot, byte>();
            foreach (Bot b in bots)
            {
                b.last_score = 0;
                white_games_left.Add(b, 2);
                black_games_left.Add(b, 2);
            }
            // Run by each thread with its id tid, pulling random pairings until no slots remain.
            Action<int> multi_game_proc = (int tid) =>
            {
                while (true)
                {
                    Bot b1, b2;
                    // Only white_games_left is locked, and it also guards black_games_left. Both
                    // start with equal counts, so they run out together.
                    lock (white_games_left)
                    {
                        if (white_games_left.Count == 0) break;
                        
                        // The two picks are independent, so b1 and b2 can be the same bot; its
                        // score then changes by ge - ge = 0.
                        b1 = white_games_left.ElementAt(PABCSystem.PABCSystem.Random(white_games_left.Count)).Key;
                        b2 = black_games_left.ElementAt(PABCSystem.PABCSystem.Random(black_games_left.Count)).Key;
                        
                        white_games_left[b1]--;
                        // A bot leaves the dictionary when its count reaches zero, so only bots
                        // with slots left can be drawn.
                        if (white_games_left[b1] == 0) white_games_left.Remove(b1);
                        
                        black_games_left[b2]--;
                        if (black_games_left[b2] == 0) black_games_left.Remove(b2);
                    }
                    
                    int ge = PlayOneGame(b1, b2, tid);
                    
                    LastGEs[tid] = ge;
                    
                    // Interlocked because two threads can update the same bot at once; white gains
                    // ge and black loses it.
                    Interlocked.Add(ref b1.last_score, ge);
                    
                    Interlocked.Add(ref b2.last_score, -ge);
                    
                    Interlocked.Increment(ref CompletedGames);
                }
            };
            
            var extra_threads = new List<Thread>(CoresUsed);
            for (int i = 0; i < CoresUsed; i++)
            {
                // Copied so each thread gets its own id rather than the shared loop variable.
                int nid = i;
                Thread thr = null;
                // The lambda reads thr only when it ends, after the assignment here, so it removes
                // its own thread.
                thr = new Thread(() =>
                {
                    try
                    {
                        multi_game_proc(nid);
                    }
                    catch (Exception e)
                    {
                        BoardData.BoardData.SaveError(e);
                    }
                    finally
                    {
                        // A thread leaves the list when it ends, after an exception as well.
                        lock (extra_threads) extra_threads.Remove(thr);
                    }
                });
                // Added before Start, so the thread cannot reach its removal before it is listed.
                lock (extra_threads) extra_threads.Add(thr);
                thr.Start();
            }
            while (extra_threads.Count > 0) PABCSystem.PABCSystem.Sleep(100);
            
            Thread.Sleep(500);
        }
        
        public static void Init(ushort nn_t)
        {
            for (int i = 1; i <= max_bots; i++) new Bot(nn_t);
        }
        
        public static void InitFrom(string dir)
        {
            // Each file in dir/Bots becomes a bot through the file constructor.
            foreach (string file_name in Directory.EnumerateFiles(Path.Combine(dir, "Bots"))) new Bot(file_name);
        }
        
        public static void LoadFrom(string dir)
        {
            // Each file in dir/Best Bots becomes a bot through the file constructor.
            foreach (string file_name in Directory.EnumerateFiles(Path.Combine(dir, "Best Bots"))) new Bot(file_name);
        }
        
        /// <summary>
        /// Groups bots by FirstMoveHashCode. In each group, bots with the group's top score survive
        /// with one mutated copy each. The rest of the max_bots places are filled with children of
        /// random survivors.
        /// </summary>
        public static void NextGen()
        {
            Tournament();
            
            best_of_gen.Clear();
            var survivors = new List<Bot>(max_bots);
            int best_score = int.MinValue;
            foreach (System.Linq.IGrouping<int, Bot> q in bots.ToLookup(x => x.FirstMoveHashCode))
            {
                var s = q.First().last_score;
                foreach (Bot b in q) if (b.last_score > s) s = b.last_score;
                
                int top_scorers = 0;
                bool new_best = false;
                // A higher top score restarts best_of_gen, an equal one adds to it, and a lower
                // one leaves it unchanged.
                if (s > best_score)
                {
                    best_of_gen.Clear();
                    best_score = s;
                    new_best = true;
                }
                else if(s == best_score)
                    new_best = true;
                foreach (Bot b in q)
                    if (b.last_score == s)
                    {
                        top_scorers++;
                        // top_scorers counts from 1, so < 3 admits two bots and < 5 admits four.
                        // Example: CoresUsed 4 and a group with three bots tied at 2 keeps the
                        // first two, plus two copies.
                        if (top_scorers < (CoresUsed>3 ? 3 : 5))
                        {
                            survivors.Add(b);
                            // The copy also joins the outgoing bots list, which the reassignment
                            // below discards.
                            survivors.Add(new Bot(b));
                        }
                        // best_of_gen has no cap, so every tied top scorer of a best group is
                        // listed.
                        if (new_best) best_of_gen.Add(b);
                    }
            }
            
            bots = survivors;
            
            int to_add = max_bots - bots.Count;
            // Each child joins the new bots list as it is made, so later picks can choose earlier
            // children as parents. Example: 20 survivors leave to_add = 80; if survivors exceed
            // max_bots, to_add is negative and no children are made.
            for (int i = 1; i <= to_add; i++) new Bot(bots[PABCSystem.PABCSystem.Random(bots.Count)], bots[PABCSystem.PABCSystem.Random(bots.Count)]);
        }
    }
}
