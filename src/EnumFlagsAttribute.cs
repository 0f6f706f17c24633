/*
 * An empty PropertyAttribute subclass that carries no data and only marks the fields it is placed
 * on.
 */
using UnityEngine;


public class EnumFlagsAttribute : PropertyAttribute
{
}
