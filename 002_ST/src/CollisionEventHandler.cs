/*
 * Forwards this object's trigger-enter and collision-enter callbacks to subscribed handlers, so
 * other objects can react to hits on it without their own script there; with no subscribers,
 * nothing happens.
 */
using UnityEngine;

public class CollisionEventHandler : MonoBehaviour
{
	// トリガー用
	public delegate void TriggerEvent(Collider iCollider);
	public event TriggerEvent Event_OnTriggerEnter;

	// 衝突用
	public delegate void CollisionEvent(Collision iCollision);
	public event CollisionEvent Event_OnCollisionEnter;

	/// <summary>
	/// 移動中衝突判定（Trigger）
	/// </summary>
	/// <param name="iCollider"></param>
	void OnTriggerEnter(Collider iCollider)
	{
		// イベント発行
		if (Event_OnTriggerEnter != null)
		{
			Event_OnTriggerEnter(iCollider);
		}
	}

	void OnCollisionEnter(Collision iCollision)
	{
		// イベント発行
		if (Event_OnCollisionEnter != null)
		{
			Event_OnCollisionEnter(iCollision);
		}
	}
}
