// Stands in for Unity's engine type UnityEngine.ConstantForce: a force applied every physics step (plain: nothing moves).
namespace UnityEngine
{
	public sealed class ConstantForce : Behaviour
	{
		public Vector3 relativeForce { get; set; }
	}
}
