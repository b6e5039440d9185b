using UnityEngine;

/// <summary>
/// Map needle that follows the player just above the map plane and turns toward the target, hiding
/// itself when the target is within closeDistance.
/// </summary>
public class Compass : MonoBehaviour {
	
	public Transform target;			// The target this needle should point to
	public GameObject arrow;			// Needle image to be hidden in Arrow Mode
	private Transform m_Transform;		// Cached transform of the needle
	private Transform player;
	private float mapPlanePosY;
	public float closeDistance = 40f;	// The distance at which the needle image will be hidden
	
	Vector3 normalizeVector = new Vector3(90f,0f,0f);
	
	void Start () {
		m_Transform = transform;
		player = GameObject.FindGameObjectWithTag (Constants.PLAYER_TAG).transform;
		mapPlanePosY = FindObjectOfType<GameUI> ().mapUI.mapPlane.position.y;
	}

	void LateUpdate () {
		// Follows the player in LateUpdate, after movement for the frame is done, held 5 units
		// above the map plane.
		m_Transform.position = new Vector3 (player.position.x, mapPlanePosY + 5, player.position.z);
		m_Transform.rotation = Quaternion.Euler(m_Transform.rotation.eulerAngles.x, player.rotation.eulerAngles.y, m_Transform.rotation.eulerAngles.z);
		
		// Rotate needle to point at target
		if (target) {
			// The target itself is moved onto the needle's height so the direction has no vertical
			// part.
			target.position = new Vector3 (target.position.x, mapPlanePosY + 5, target.position.z);
			Vector3 direction = target.position - m_Transform.position;
			float sqrMag = direction.sqrMagnitude;
			
			// Hide needle image when target is too close to the player
			if (sqrMag < closeDistance * closeDistance) {
				arrow.SetActive (false);
			} else {
				arrow.SetActive (true);
				m_Transform.LookAt (new Vector3(target.position.x, mapPlanePosY + 5, target.position.z));
				// Adds 90 degrees on X after LookAt so the needle lies on the map plane.
				m_Transform.Rotate(normalizeVector);
			}
		}
	}
}
