using UnityEngine;

namespace ST {
/// <summary>
/// Runs the coroutine of an FSMCoroutine state; the bare MonoBehaviour cannot be added as a component.
/// </summary>
internal sealed class FSMCoroutineRunner : MonoBehaviour {}
} // namespace ST
