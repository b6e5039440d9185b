// Stand-in for Unity's modules that the scripts use: UnityEngine.UI (Text, Image), UnityEngine.AI (NavMesh,
// NavMeshAgent), UnityEngine.SceneManagement, UnityEngine.Analytics and UnityEngine.EventSystems (one type,
// so the using compiles). Not Unity's code.
using System;
using System.Linq;
using Engine;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		public Color color = Color.white;
	}
}

namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public struct NavMeshTriangulation
	{
		public Vector3[] vertices;
	}

	/// <summary>
	/// The walkable area is the scene's vertices (Host.walkable).
	/// </summary>
	public static class NavMesh
	{
		public static NavMeshTriangulation CalculateTriangulation() => new NavMeshTriangulation { vertices = Host.walkable.ToArray() };

		/// <summary>
		/// The nearest point of the vertices' bounding box, when it lies within maxDistance.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			Vector3[] v = Host.walkable;
			var nearest = new Vector3(
				Math.Clamp(sourcePosition.x, v.Min(p => p.x), v.Max(p => p.x)),
				Math.Clamp(sourcePosition.y, v.Min(p => p.y), v.Max(p => p.y)),
				Math.Clamp(sourcePosition.z, v.Min(p => p.z), v.Max(p => p.z)));
			bool found = Vector3.Distance(nearest, sourcePosition) <= maxDistance;
			hit = new NavMeshHit { position = found ? nearest : Vector3.zero };
			return found;
		}
	}

	/// <summary>
	/// Plans only: it does not move its object, the character does.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public bool hasPath { get; private set; }
		public Vector3 destination { get; private set; }
		public bool pathPending => false;
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0f;
		public Vector3 desiredVelocity => remainingDistance > stoppingDistance ? (destination - transform.position).normalized * speed : Vector3.zero;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// At the end of the frame.
		/// </summary>
		public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName) => Host.Print("analytics: " + customEventName);
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
	}
}
