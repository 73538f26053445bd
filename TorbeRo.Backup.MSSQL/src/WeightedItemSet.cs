/*
 * Combines WeightedItem values into one total, the sum of each item's Weight times Value; the
 * constructor requires the weights to add up to 1 within 1e-9.
 */
using System.Collections.Generic;

public class WeightedItemSet
{
  private List<WeightedItem> m_items;
  private double m_scale;

  public double
    Scale
  {
    get { return m_scale; }
    private set { m_scale = value; }
  }

  public WeightedItemSet(
    List<WeightedItem> items,
    double scale = 100d
    )
  {
    double weights = 0;
    foreach (var item in items)
    {
      weights += item.Weight;
    }

    // Weights 0.3 and 0.7 pass; 0.3 and 0.6 sum to 0.9 and throw, as does an empty list, which
    // sums to 0.
    if ( System.Math.Abs( weights - 1 ) > 1e-9 )
    {
      throw new System.ArgumentException("The sum of stages weights should be 1 (100%)");
    }
    m_items = items;
    Scale = scale;
  }

  public double
    ComputeTotal
  {
    get
    {
      double result = 0;

      foreach ( var item in m_items )
      {
        // Weights 0.3 and 0.7 with values 100 and 50 give 30 + 35 = 65.
        result += item.Weight * item.Value;
      }

      return result;
    }
  }

  public long ComputeRoundedTotal
  {
    get { return (long)System.Math.Round(ComputeTotal); }
  }

  public long
    ComputeRoundedTotalInt
  {
    get { return (int) System.Math.Round( ComputeTotal ); }
  }
}
