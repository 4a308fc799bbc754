/*
 * Serializable base class with no fields and an empty parameterless constructor.
 */
using UnityEngine;
using System;

namespace FormulaBase {
  [System.Serializable]
  public class CustomComponentBase{

	public CustomComponentBase(){

	}
}
}
