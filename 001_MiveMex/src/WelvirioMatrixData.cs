/*
 * Holds a transform as a type tag plus a 4x4 array of doubles, and copies it to and from
 * WelvirioMatrix element by element, so each instance owns its own rows and never shares them with
 * the source.
 */
using System.Diagnostics;

namespace MiveMex
{
  public class WelvirioMatrixData
  {
    public WelvirioXformType type;
    public double[][] matrix;

    [DebuggerHidden]
    static internal double[][] CreateMatrix ()
    {
      double[][] matrix = new double[4][];

      for (int i = 0; i < 4; ++i)
	{
	  matrix[i] = new double[4];
	}

      return matrix;
    }

    public WelvirioMatrixData() : base()
    {
      matrix = CreateMatrix ();
    }

    public WelvirioMatrixData (WelvirioMatrixData matrix_data)
      : base()
    {
      matrix = CreateMatrix ();

      if (matrix_data != null)
	CopyFrom (matrix_data);
    }

    [DebuggerHidden]
    internal WelvirioMatrixData (WelvirioMatrix matrix_p)
      : base()
    {
      matrix = CreateMatrix ();

      if (matrix_p != null)
	CopyFrom (matrix_p);
    }

    public void CopyFrom (WelvirioMatrixData matrix_data)
    {
      type = matrix_data.type;
      for (int i = 0; i < 4; ++i)
	{
	 for (int j = 0; j < 4; ++j)
	   matrix [i][j] = matrix_data.matrix [i][j];
	}
    }

    [DebuggerHidden]
    internal void CopyFrom (WelvirioMatrix matrix_p)
    {
      type = (WelvirioXformType)matrix_p.type;
      for (int i = 0; i < 4; ++i)
	{
	 for (int j = 0; j < 4; ++j)
	   matrix [i][j] = matrix_p.array [i][j];
	}
   }

    [DebuggerHidden]
    internal void SetToMatrix (WelvirioMatrix matrix_p)
    {
      // The enum is narrowed to a byte here and widened back in CopyFrom, so only values that fit
      // in a byte survive the round trip.
      matrix_p.type = (byte)(int)type;
      for (int i = 0; i < 4; ++i)
	{
	 for (int j = 0; j < 4; ++j)
	   matrix_p.array[i][j] = matrix [i][j];
	}
    }
  }
}
