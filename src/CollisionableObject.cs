/*
 * Empty base component that marks objects the collision code looks up with
 * GetComponent<CollisionableObject>.
 */
using UnityEngine;

public class CollisionableObject : MonoBehaviour {}
