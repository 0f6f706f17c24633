// Stand-in for JetBrains.Annotations: the code-analysis attribute the game puts on its members.
using System;

namespace JetBrains.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class CanBeNullAttribute : Attribute { }
}
