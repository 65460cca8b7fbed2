using System.Numerics;
using NNData;

namespace NEAT_NNData
{
  public struct NEAT_Node
  {
    public float id;
    public double Bias;
    
    public double[] Weights;
    
    /// <summary>
    /// Gives a node of a new array its empty values; the callers then set its id, bias and weights.
    /// </summary>
    public void InitNode()
    {
      id = 0;
      Bias = 0;
      Weights = new double[0];
    }
    
    public override string ToString()
    {
      return $"NEAT_Node(id = {id}, c = {Bias}, cns.Length = {Weights.Length})";
    }
    
    /// <summary>
    /// Weights are compared by reference, so two nodes with equal but separate arrays are unequal.
    /// </summary>
    public static bool operator ==(NEAT_Node a, NEAT_Node b)
    {
      if (a.id != b.id)
        return false;
      
      if (a.Bias != b.Bias)
        return false;
      
      // A node whose arrays match by reference counts as equal even if the contents were changed
      // afterwards.
      if (a.Weights != b.Weights)
        return false;
      
      return true;
    }
    
    public static bool operator !=(NEAT_Node a, NEAT_Node b)
    {
      if (a.id != b.id)
        return true;
      
      if (a.Bias != b.Bias)
        return true;
      
      if (a.Weights != b.Weights)
        return true;
      
      return false;
    }
  }
}
