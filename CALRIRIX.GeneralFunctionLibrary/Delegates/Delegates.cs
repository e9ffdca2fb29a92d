/*
 * Generic delegate shapes for callbacks that take one or two values, one that also returns a
 * result, and a string callback.
 */
using System;

namespace CALRIRIX.GeneralFunctionLibrary.Delegates
{
  public delegate void SingleParamDelegate<T>(T param);
  public delegate void TwoParamsDelegate<T1, T2>(T1 param1, T2 param2);
  public delegate TR ReturnTwoParamsDelegate<T1, T2, TR>(T1 param1, T2 param2);
  public delegate void StringDelegate(string param);
}
