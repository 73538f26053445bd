/*
 * One weighted share of a combined value: Weight and Scale are fixed at construction and Weight
 * may not be negative, while Value starts at 0.
 */
using System;

public class WeightedItem
{
  private double m_weight;
  private double m_value;
  private double m_scale;

  public WeightedItem(double weight, double scale = 100d)
  {
    if (weight < 0)
    {
      throw new ArgumentException("The sum of weights must equal 1 (100%)");
    }

    Weight = weight;
    Scale = scale;
  }

  public double
  Weight
  {
    get { return m_weight; }
    private set { m_weight = value; }
  }

  public double
    Value
  {
    get { return m_value; }
    private set { m_value = value; }
  }

  public double
    Scale
  {
    get { return m_scale; }
    private set { m_scale = value; }
  }

  public void ResetValue()
  {
    // With the default scale this sets Value to 100.
    Value = Scale;
  }

  public void SetValue(double value)
  {
    Value = value;
  }
}
