/*
 * Exposes the application's version string as a compile-time constant.
 */
using UnityEngine;
using System;
using DevToDev;

public class App : MonoBehaviour
{
	public const string Version = "1.0.0";
}
