/*
 * Implements a fully connected network with 128 inputs, hidden layers of 128 and 64 units, and one
 * output. Calc adds weighted inputs to biases layer by layer, with no activation between layers.
 * New networks get uniform random values in [-1, 1). Mutate either copies one network or averages
 * two, then adds noise in [-0.1, 0.1) to each value. The stream constructor and Save walk the
 * arrays in the same order, so a change to one must be matched in the other.
 */
using System;
using System.IO;
using System.Numerics;
using SNNData;
using NNData;

namespace SNNData
{
  ///<summary>
  ///Наследник NN, 
  ///реализует простейшую симметричную нейросеть
  ///</summary>
  public sealed class SNN : NN
  {
    /// <summary>
    /// Every SNN shares this generator, so all random draws come from one sequence.
    /// </summary>
    private static readonly Random rnd = new Random();
    
    /// <summary>
    /// Indexed [layer-2 unit][input]: row i holds the 128 weights that feed unit i.
    /// </summary>
    public double[][] input_to_l2;
    public const int Layer2Size = 128;
    /// <summary>
    /// Indexed [layer-3 unit][layer-2 unit].
    /// </summary>
    public double[][] Layer2ToLayer3Weights;
    public const int Layer3Size = 64;
    public double[] l3_to_output;
    
    public double[] l2Consts;
    public double[] l3Consts;
    
    /// <summary>
    /// Every weight and bias is drawn as rnd.NextDouble() * 2 - 1; for example, a draw of 0.25
    /// gives -0.5.
    /// </summary>
    public SNN()
    {
      input_to_l2 = new double[Layer2Size][];
      for (var i = 0; i < Layer2Size; i++)
      {
        input_to_l2[i] = new double[inputsC];
        for (var j = 0; j < inputsC; j++)
          input_to_l2[i][j] = rnd.NextDouble() * 2 - 1;
      }
      
      Layer2ToLayer3Weights = new double[Layer3Size][];
      for (var i = 0; i < Layer3Size; i++)
      {
        Layer2ToLayer3Weights[i] = new double[Layer2Size];
        for (var j = 0; j < Layer2Size; j++)
          Layer2ToLayer3Weights[i][j] = rnd.NextDouble() * 2 - 1;
      }
      
      l3_to_output = new double[Layer3Size];
      for (var j = 0; j < Layer3Size; j++)
        l3_to_output[j] = rnd.NextDouble() * 2 - 1;
      
      l2Consts = new double[Layer2Size];
      for (var j = 0; j < Layer2Size; j++)
        l2Consts[j] = rnd.NextDouble() * 2 - 1;
      
      l3Consts = new double[Layer2Size];
      for (var j = 0; j < Layer3Size; j++)
        l3Consts[j] = rnd.NextDouble() * 2 - 1;
    }
    
    /// <summary>
    /// Leaves every array null. Mutate calls it and then fills each field itself.
    /// </summary>
    internal SNN(bool b)
    {
      //намеренно ничего не делает
    }
    
    ///Считает значение для конкретной
    ///доски и цвета
    public override double Calc(BoardData.Board input, bool white)
    {
      var t = NN.GetInputLayer(input, white);
      // Cloning the biases starts each sum at its bias without changing l2Consts.
      var res = (double[])l2Consts.Clone();
      for (var i = 0; i < Layer2Size; i++)
        for (var j = 0; j < inputsC; j++)
          res[i] += input_to_l2[i][j] * t[j];
      
      t = res;
      res = (double[])l3Consts.Clone();
      for (var i = 0; i < Layer3Size; i++)
        for (var j = 0; j < Layer2Size; j++)
          res[i] += Layer2ToLayer3Weights[i][j] * t[j];
      
      // The output has no bias: it is the dot product of the 64 layer-3 values with l3_to_output.
      double result = 0;
      for (var i = 0; i < Layer3Size; i++)
        result += l3_to_output[i] * res[i];
      return result;
    }
    
    public override NN Mutate()
    {
      var res = new SNN(false);
      
      res.input_to_l2 = new double[Layer2Size][];
      for (var i = 0; i < Layer2Size; i++)
      {
        res.input_to_l2[i] = new double[inputsC];
        // rnd.NextDouble() * 0.2 - 0.1 adds noise in [-0.1, 0.1); for example, a draw of 0.75
        // shifts the weight by +0.05.
        for (var j = 0; j < inputsC; j++)
          res.input_to_l2[i][j] = input_to_l2[i][j] + rnd.NextDouble() * 0.2 - 0.1;
      }
      
      res.Layer2ToLayer3Weights = new double[Layer3Size][];
      for (var i = 0; i < Layer3Size; i++)
      {
        res.Layer2ToLayer3Weights[i] = new double[Layer2Size];
        for (var j = 0; j < Layer2Size; j++)
          res.Layer2ToLayer3Weights[i][j] = Layer2ToLayer3Weights[i][j] + rnd.NextDouble() * 0.2 - 0.1;
      }
      
      res.l3_to_output = new double[Layer3Size];
      for (var j = 0; j < Layer3Size; j++)
        res.l3_to_output[j] = l3_to_output[j] + rnd.NextDouble() * 0.2 - 0.1;
      
      res.l2Consts = new double[Layer2Size];
      for (var j = 0; j < Layer2Size; j++)
        res.l2Consts[j] = l2Consts[j] + rnd.NextDouble() * 0.2 - 0.1;
      
      res.l3Consts = new double[Layer2Size];
      for (var j = 0; j < Layer3Size; j++)
        res.l3Consts[j] = l3Consts[j] + rnd.NextDouble() * 0.2 - 0.1;
      
      return res;
    }
    
    public override NN Mutate(NN n2)
    {
      var res = new SNN(false);
      // n2 must be an SNN. Otherwise as yields null and the first read of c2 throws
      // NullReferenceException.
      var c2 = n2 as SNN;
      
      res.input_to_l2 = new double[Layer2Size][];
      for (var i = 0; i < Layer2Size; i++)
      {
        res.input_to_l2[i] = new double[inputsC];
        // Each child value is the parents' mean plus noise; for example, weights 0.4 and -0.2 give
        // 0.1 before noise.
        for (var j = 0; j < inputsC; j++)
          res.input_to_l2[i][j] = (input_to_l2[i][j] + c2.input_to_l2[i][j]) / 2 + rnd.NextDouble() * 0.2 - 0.1;
      }
      
      res.Layer2ToLayer3Weights = new double[Layer3Size][];
      for (var i = 0; i < Layer3Size; i++)
      {
        res.Layer2ToLayer3Weights[i] = new double[Layer2Size];
        for (var j = 0; j < Layer2Size; j++)
          res.Layer2ToLayer3Weights[i][j] = (Layer2ToLayer3Weights[i][j] + c2.Layer2ToLayer3Weights[i][j]) / 2 + rnd.NextDouble() * 0.2 - 0.1;
      }
      
      res.l3_to_output = new double[Layer3Size];
      for (var j = 0; j < Layer3Size; j++)
        res.l3_to_output[j] = (l3_to_output[j] + c2.l3_to_output[j]) / 2 + rnd.NextDouble() * 0.2 - 0.1;
      
      res.l2Consts = new double[Layer2Size];
      for (var j = 0; j < Layer2Size; j++)
        res.l2Consts[j] = (l2Consts[j] + c2.l2Consts[j]) / 2 + rnd.NextDouble() * 0.2 - 0.1;
      
      res.l3Consts = new double[Layer2Size];
      for (var j = 0; j < Layer3Size; j++)
        res.l3Consts[j] = (l3Consts[j] + c2.l3Consts[j]) / 2 + rnd.NextDouble() * 0.2 - 0.1;
      
      return res;
    }
    
    public SNN(BinaryReader br)
    {
      // When NN.Load calls this, the type tag has already been read. This reads the format number,
      // which must be 1, then the values in the order Save writes them.
      if (br.ReadUInt16() != 1)
        throw new Exception("в данной версии BotData не поддреживаются нейронные сети с версией не равной $0001");
      
      input_to_l2 = new double[Layer2Size][];
      for (var i = 0; i < Layer2Size; i++)
      {
        input_to_l2[i] = new double[inputsC];
        for (var j = 0; j < inputsC; j++)
          input_to_l2[i][j] = br.ReadDouble();
      }
      
      Layer2ToLayer3Weights = new double[Layer3Size][];
      for (var i = 0; i < Layer3Size; i++)
      {
        Layer2ToLayer3Weights[i] = new double[Layer2Size];
        for (var j = 0; j < Layer2Size; j++)
          Layer2ToLayer3Weights[i][j] = br.ReadDouble();
      }
      
      l3_to_output = new double[Layer3Size];
      for (var j = 0; j < Layer3Size; j++)
        l3_to_output[j] = br.ReadDouble();
      
      l2Consts = new double[Layer2Size];
      for (var j = 0; j < Layer2Size; j++)
        l2Consts[j] = br.ReadDouble();
      
      l3Consts = new double[Layer2Size];
      for (var j = 0; j < Layer3Size; j++)
        l3Consts[j] = br.ReadDouble();
    }
    
    public override void Save(BinaryWriter bw)
    {
      // Layout: type 1 (read by NN.Load to choose this class), format 1, then input weights by
      // neuron, layer-3 weights by neuron, 64 output weights, 128 layer-2 biases, 64 layer-3
      // biases, all as doubles.
      bw.Write((ushort)1);
      bw.Write((ushort)1);
      
      for (var i = 0; i < Layer2Size; i++)
        for (var j = 0; j < inputsC; j++)
          bw.Write(input_to_l2[i][j]);
      
      for (var i = 0; i < Layer3Size; i++)
        for (var j = 0; j < Layer2Size; j++)
          bw.Write(Layer2ToLayer3Weights[i][j]);
      
      for (var j = 0; j < Layer3Size; j++)
        bw.Write(l3_to_output[j]);
      
      for (var j = 0; j < Layer2Size; j++)
        bw.Write(l2Consts[j]);
      
      for (var j = 0; j < Layer3Size; j++)
        bw.Write(l3Consts[j]);
    }
  }
}
