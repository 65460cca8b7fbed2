using System.Numerics;
using NNData;

namespace NEAT_NNData
{
  public struct NEAT_Node
  {
    public float id;
    public double Bias;
    
    public double[] Biases;
    
    public override string ToString()
    {
      return $"NEAT_Node(id = {id}, c = {Bias}, cns.Length = {Biases.Length})";
    }
    
    /// <summary>
    /// Biases are compared by reference, so two nodes with equal but separate arrays are unequal.
    /// </summary>
    public static bool operator ==(NEAT_Node a, NEAT_Node b)
    {
      if (a.id != b.id)
        return false;
      
      if (a.Bias != b.Bias)
        return false;
      
      // A node whose arrays match by reference counts as equal even if the contents were changed
      // afterwards.
      if (a.Biases != b.Biases)
        return false;
      
      return true;
    }
    
    public static bool operator !=(NEAT_Node a, NEAT_Node b)
    {
      if (a.id != b.id)
        return true;
      
      if (a.Bias != b.Bias)
        return true;
      
      if (a.Biases != b.Biases)
        return true;
      
      return false;
    }
  }
}
