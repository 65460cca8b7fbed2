/*
 * Base for networks that score a board for one side. It turns a board into 128 inputs and loads a
 * saved network by its ushort type tag: 1 for SNN, 2 for NEAT_NN. Each of those classes reads the
 * rest of the stream itself.
 */
using System;
using System.IO;
using System.Numerics;
using NEAT_NNData;
using NNData;

namespace SNNData
{
  public abstract class NN
  {
    public const int inputsC = 8 * 8 * 2;
    
    protected internal static double Sigmoid(double x) => 2 / (1 + Math.Exp(-x)) - 1;
    
    public abstract double Calc(BoardData.Board input, bool white);
    
    protected internal static double[] GetInputLayer(
      BoardData.Board input,
      bool white
    )
    {
      var result = new double[inputsC];
      
      for (var y = 0; y <= 7; y++)
        for (var x = 0; x <= 7; x++)
        {
          // Black's view rotates the board 180°, so cell (0, 0) maps to index 0 for white and 126
          // for black. Each side's own back row lands at the same indices.
          var index = white ?
            (y * 8 + x) * 2
          :
            (((7 - y) * 8) + (7 - x)) * 2;
          
          // The first value is +1 or -1 depending on whether the code divided by 6 matches the
          // side's flag; the second is the code mod 6.
          result[index + 0] = (input.Cells[x, y] / 6 != (white ? 1 : 0) ? +1 : -1);
          result[index + 1] = input.Cells[x, y] % 6;
        }
      return result;
    }
    
    public abstract NN Mutate();
    public abstract NN Mutate(NN n2);
    
    public static NN Load(ushort t, BinaryReader br)
    {
      switch (t)
      {
        case 1: return new SNN(br);
        case 2: return new NEAT_NN(br);
        default: throw new UnsupportedNNVesionException(t);
      }
    }
    
    public abstract void Save(BinaryWriter bw);
  }
}
