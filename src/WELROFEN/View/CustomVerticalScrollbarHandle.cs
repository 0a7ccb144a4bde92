using UnityEngine;

namespace WELROFEN.View
{
    /// <summary>
    /// The marriage list's scrollbar handle. MariageView only switches it on once the list is
    /// shown, so it has no members of its own.
    /// </summary>
    public class CustomVerticalScrollbarHandle : MonoBehaviour
    {
    }
}
