// Stand-in for the Input System's UnityEngine.InputSystem.UI namespace (imported by the game, nothing in it is used).
namespace UnityEngine.InputSystem.UI
{
    // Keeps the namespace present in the built assembly.
    internal static class NamespaceAnchor { }
}
