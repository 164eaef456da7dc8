/*
 * A PickUpItem subclass that adds a single public float field, Value, and no behaviour of its own.
 */
using UnityEngine;

public class FoodItem : PickUpItem 
{
  public float Value;
}
