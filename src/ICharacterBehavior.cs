using UnityEngine;

/// <summary>
/// The player as the level sees it: whatever touches carries it.
/// </summary>
public interface ICharacterBehavior
{
    Transform PlayerTransform { get; }
}
