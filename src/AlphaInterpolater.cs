/*
 * Produces a pulsing alpha: Update advances a timer by frame time times the speed scale, wraps it
 * into the range 0 to 2, and maps the shape function's 0-to-1 result onto the min-to-max range.
 */
using UnityEngine;

public class AlphaInterpolater
{
  public delegate float InterpFunction ( float value );

  public AlphaInterpolater(float AlphaMin, float AlphaMax, float SpeedScale, InterpFunction interpFunction)
  {
    _fAlphaMax = AlphaMax;
    _fAlphaMin = AlphaMin;
    _fSpeedScale = SpeedScale;

    _InterpFunction = interpFunction;
  }

  public float Alpha
  {
    get { return _fAlpha; }
  }

  public void Update()
  {
    _fHighlightTimer += Time.deltaTime*_fSpeedScale;
    while ( _fHighlightTimer >= 2.0f ) _fHighlightTimer -= 2.0f;

    float value = _InterpFunction ( _fHighlightTimer );
    _fAlpha = (_fAlphaMax - _fAlphaMin)*value + _fAlphaMin;
  }

  public static float InterpLinear ( float value )
  {
    // Triangle wave: 0.5 gives 0.5 and 1.5 gives 1 - 0.5 = 0.5, so alpha rises over one timer unit
    // and falls over the next.
    return value > 1.0f ? 1.0f - ( value - 1.0f ) : value;
  }

  public static float InterpBinary ( float value )
  {
    return value > 1.0f ? 0f : 1f;
  }

  private float _fAlpha;
  private float _fHighlightTimer;

  // Tweakable
  private float _fAlphaMin;
  private float _fAlphaMax;
  private float _fSpeedScale;
  InterpFunction _InterpFunction;
}
