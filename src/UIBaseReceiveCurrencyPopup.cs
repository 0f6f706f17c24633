/*
 * Window base type that adds only a soft currency type field.
 */
using UnityEngine;

public class UIBaseReceiveCurrencyPopup : UIBaseWindow {
  
  public SoftCurrencyType currencyType;
}
