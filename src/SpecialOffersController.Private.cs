#if UNITY_ANDROID
#else
using UnityEngine.iOS;
#endif

using Assets.Scripts.Core;
using Assets.Scripts.Core.EventSystem;
using IAP;
using SimpleJSON;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class SpecialOffersController : IPaymentHandler
{
    protected int pauseTime;
}
