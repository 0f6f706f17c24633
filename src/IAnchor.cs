using UnityEngine;

/// <summary>
/// A UI point that flying rewards and tutorial masks can target by id.
/// </summary>
public interface IAnchor
{
    string Id { get; set; }

    Transform Position { get; set; }
}
