/*
 * Thrown by NN.Load when the stored network type is neither 1 nor 2.
 */
using System;
using System.Numerics;

namespace NNData
{
  public class UnsupportedNNVesionException : Exception
  {
    internal UnsupportedNNVesionException(ushort t)
      : base($"This version of program can't load NN type #{t}")
    {
    }
  }
}
