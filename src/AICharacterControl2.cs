/*
 * Drives a pedestrian that wanders the navmesh, dies from weapon damage or a fast vehicle impact,
 * turns into a ragdoll, drops a money prefab and is returned to a pool. Start caches the agent and
 * character and switches the ragdoll off. Update then lets MuckAbout and GetRandomTargetPoint
 * choose random destinations and feeds half the agent's desired velocity to the character. Die
 * stops locomotion, enables the ragdoll and schedules HideGO, which adds the object to
 * AIContoller.manager.availableHumansList, deactivates it and restores the live state for reuse.
 * The navmesh bounds are computed on first use and cached in fields.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;
using System;

public class AICharacterControl2 : MonoBehaviour
{
    public Transform playerRoot;
    public AudioClip[] deathSoundClips;
    public NavMeshAgent agent { get; private set; }             // the navmesh agent required for the path finding
    public ThirdPersonCharacter character { get; private set; } // the character we are controlling

    private Vector3 minBoundsPoint;
    private Vector3 maxBoundsPoint;
    /// <summary>
    /// A negative value marks the bounds as not yet computed; GetRandomTargetPoint replaces it with
    /// a non-negative distance on its first call.
    /// </summary>
    private float boundsSize = Mathf.NegativeInfinity;
    public float health = 100f;

    private bool alive = true;
    private bool findTarget = false;
    public GameObject moneyPrefab;

    private void Start()
    {
        // get the components on the object we need
        agent = GetComponentInChildren<NavMeshAgent>();
        character = GetComponent<ThirdPersonCharacter>();

        // The agent moves the position but does not turn the transform.
        agent.updateRotation = false;
        agent.updatePosition = true;

        SetRagdollActive(false);
    }


    /// <summary>
    /// With the ragdoll off, every rigidbody under playerRoot is kinematic and every collider there
    /// is disabled; with it on, physics moves the limbs.
    /// </summary>
    private void SetRagdollActive(bool active)
    {
        Rigidbody[] rigBodies = playerRoot.GetComponentsInChildren<Rigidbody>();
        Collider[] colliders = playerRoot.GetComponentsInChildren<Collider>();

        foreach (var body in rigBodies)
        {
            body.isKinematic = !active;
        }

        foreach (var collider in colliders)
        {
            collider.enabled = active;
        }
    }


    private void Damage()
    {

        if (alive)
        {

            // Hits after health reaches zero change nothing. Each hit takes 50, so 100 → 50 → 0
            // and the second hit calls Die.
            if (health <= 0f)
            {
                return;
            }

            health -= 50f;
            PainSound();

            if (health <= 0f)
            {
                Analytics.CustomEvent("Pedastrian Killed by Weapon");

                Die();
            }
        }
    }

    public void Die()
    {
        // The root body becomes kinematic and its collider a trigger, so only the ragdoll limbs
        // react to physics.
        character.enabled = false;
        agent.enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Collider>().isTrigger = true;
        GetComponent<Animator>().enabled = false;
        SetRagdollActive(true);
        PainSound();
        InstantiateMoney();
        // Invoke still fires after this component is disabled, so the body stays visible for 10
        // seconds before being pooled.
        Invoke("HideGO", 10f);

        enabled = false;
        alive = false;
    }

    private void HideGO()
    {

        // The object is pooled and deactivated first. The lines below undo every change Die made
        // and reset health, so a reused pedestrian starts alive.
        AIContoller.manager.availableHumansList.Add(gameObject);
        gameObject.SetActive(false);


        character.enabled = true;
        agent.enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Collider>().isTrigger = false;
        GetComponent<Animator>().enabled = true;
        SetRagdollActive(false);
        enabled = true;
        health = 100f;
        alive = true;

    }

    private void PainSound()
    {

        // get the audio source
        var audio = GetComponent<AudioSource>();
        // An AudioSource is added if missing. deathSoundClips needs at least one clip for the
        // random index to be valid.
        if (!audio)
            audio = gameObject.AddComponent<AudioSource>();

        audio.clip = deathSoundClips[UnityEngine.Random.Range(0, deathSoundClips.Length)];
        audio.Play();
        // Clearing playOnAwake keeps the clip from replaying when a pooled pedestrian is activated
        // again.
        audio.playOnAwake = false;
    }

    private void Update()
    {
        // Dead pedestrians have the agent disabled, and nothing moves while a path is still being
        // computed.
        if (!agent.enabled)
            return;

        if (agent.pathPending)
            return;
        MuckAbout();

        // The character walks at half the agent's desired velocity until it is within stopping
        // distance, then stands still.
        if (agent.remainingDistance > agent.stoppingDistance)
        {
            character.Move(agent.desiredVelocity * 0.5f);
        }
        else
        {
            character.Move(Vector3.zero);
        }
    }


    protected virtual void MuckAbout()
    {
        // A near-zero desired velocity means the agent has arrived or has no path, so it is given
        // a new random destination.
        if (agent.desiredVelocity.magnitude < 0.1f)
        {
            agent.SetDestination(GetRandomTargetPoint());
        }
    }

    private Vector3 GetRandomTargetPoint()
    {

        if (boundsSize < 0f)
        {

            // min starts at +infinity and max at -infinity, so the first vertex sets both corners
            // of the bounding box.
            minBoundsPoint = Vector3.one * Mathf.Infinity;
            maxBoundsPoint = -minBoundsPoint;


            // Triangulate our level boundaries
            var triangles = NavMesh.CalculateTriangulation();

            // Loop every vertex to find the level extents

            foreach (var item in triangles.vertices)
            {

                if (minBoundsPoint.x > item.x)
                    minBoundsPoint = new Vector3(item.x, minBoundsPoint.y, minBoundsPoint.z);
                if (minBoundsPoint.y > item.y)
                    minBoundsPoint = new Vector3(minBoundsPoint.x, item.y, minBoundsPoint.z);
                if (minBoundsPoint.z > item.z)
                    minBoundsPoint = new Vector3(minBoundsPoint.x, minBoundsPoint.y, item.z);

                if (maxBoundsPoint.x < item.x)
                    maxBoundsPoint = new Vector3(item.x, maxBoundsPoint.y, maxBoundsPoint.z);
                if (maxBoundsPoint.y < item.y)
                    maxBoundsPoint = new Vector3(maxBoundsPoint.x, item.y, maxBoundsPoint.z);
                if (maxBoundsPoint.z < item.z)
                    maxBoundsPoint = new Vector3(maxBoundsPoint.x, maxBoundsPoint.y, item.z);
            }

            // The diagonal of the box sets the search radius below, so a 100-unit diagonal gives a
            // radius of 1.
            boundsSize = Vector3.Distance(minBoundsPoint, maxBoundsPoint);
        }

        // Generate a target position
        Vector3 targetPosition = new Vector3
            (
                UnityEngine.Random.Range(minBoundsPoint.x, maxBoundsPoint.x),
                UnityEngine.Random.Range(minBoundsPoint.y, maxBoundsPoint.y),
                UnityEngine.Random.Range(minBoundsPoint.z, maxBoundsPoint.z)
            );

        NavMeshHit hit;
        // The random point is snapped to the nearest navmesh position within the radius, using
        // area mask 1.
        NavMesh.SamplePosition(targetPosition, out hit, boundsSize / 100f, 1);

        return hit.position;
    }

    void OnCollisionEnter(Collision collision)
    {
        // A vehicle-tagged collider whose rigidbody moves faster than 7 units per second kills the
        // pedestrian. If the agent is already disabled, the first MissionController found is told
        // the mission failed.
        if (collision.collider.CompareTag(Constants.VEHICLE_TAG))
        {
            if (collision.rigidbody.velocity.magnitude > 7f)
            {
                if (!agent.enabled)
                    FindObjectOfType<MissionController>().MissionFailed();
                Die();

                Analytics.CustomEvent("Pedastrian Killed by Car");
            }
        }
    }

    private void InstantiateMoney()
    {
        // The money spawns 0.21 above the pedestrian and is turned 90 degrees about the world X
        // axis around its own position.
        GameObject moneyClone = Instantiate(moneyPrefab, transform.position + new Vector3(0f, 0.21f, 0f), Quaternion.identity);
        moneyClone.transform.RotateAround(moneyClone.transform.position, Vector3.right, 90);

    }


}
