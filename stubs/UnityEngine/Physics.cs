// Stands in for Unity's physics components as SkeletonUtilityKinematicShadow uses them: Rigidbody, Joint, Collider.
namespace UnityEngine {
	// No simulation: a move is applied to the transform at once, as for a kinematic body.
	public class Rigidbody : Component {
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public class Joint : Component {
		[SerializeField] Vector3 m_ConnectedAnchor;
		public Vector3 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
	}

	public class Collider : Component {
	}
}
