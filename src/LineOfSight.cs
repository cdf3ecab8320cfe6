/*
 * Rebuilds a fan-shaped vision mesh every frame for a Patrol owner. It casts rays across the
 * owner's facing and ends each ray at its first blocking hit. When that hit is an unconcealed
 * Player, it calls Disturb on the owner. Vertex 0 is the fan's centre, and each other vertex is a
 * ray end given as an offset from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineOfSight : MonoBehaviour
{
    public float apertureAngle;
    public float maxSightDistance;
    public int iterations;
    public GameObject _lineOfSightGo;
    public Patrol owner;
    private Mesh mesh;

    void Start()
    {
        mesh = new Mesh();
        mesh.MarkDynamic();
        transform.localPosition = new Vector3(0f, 0f, -0.1f);
    }

    void Update()
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        meshFilter.mesh = GenerateSightMesh(iterations, mesh);
    }

    private Mesh GenerateSightMesh(int iterations, Mesh m)
    {
        List<Vector3> vertices = new List<Vector3>();
        vertices.Add(Vector3.zero);
        List<int> triangles = new List<int>();
        Vector3 origin = owner.transform.position;
        // The loop casts iterations + 1 rays spaced step degrees apart. For example, an aperture
        // of 90 with 10 iterations gives 11 rays 9 degrees apart, from -45 to +45.
        float step = apertureAngle / iterations;
        bool playerSpotted = false;
        for (int i = 0; i <= iterations; i++)
        {
            bool seesPlayer = false;
            float angle = -apertureAngle * 0.5f + i * step;
            Vector3 direction = Quaternion.Euler(0f, 0f, angle) * owner.getFacingAsVector();
            RaycastHit2D[] hits = Physics2D.RaycastAll(origin, direction, maxSightDistance);
            float closestDistance = maxSightDistance;
            bool hitSomething = false;
            foreach (RaycastHit2D hit in hits)
            {
                // Hits on the owner and on StepOn objects are passed over. The first other hit in
                // the returned array ends the ray.
                if (owner.transform != hit.transform)
                {
                    StepOn stepOn = hit.transform.GetComponent<StepOn>();
                    float hitDistance = maxSightDistance;
                    if (stepOn == null)
                    {
                        if (hit.distance < closestDistance)
                        {
                            closestDistance = hit.distance;
                            hitDistance = hit.distance;
                            seesPlayer = false;
                        }
                        // Once any ray has spotted the player this frame, later rays skip the
                        // check, so Disturb is called at most once per frame.
                        if (!playerSpotted)
                        {
                            Player player = hit.transform.GetComponent<Player>();
                            if (player != null && !player.isConcealed())
                            {
                                seesPlayer = true;
                            }
                        }
                        vertices.Add(direction * hitDistance);
                        hitSomething = true;
                        break;
                    }
                }
            }
            if (seesPlayer)
            {
                owner.Disturb();
                playerSpotted = true;
            }
            if (!hitSomething)
            {
                vertices.Add(direction * maxSightDistance);
            }
            // Ray k ends at vertex k + 1, so triangle (0, i, i + 1) joins the centre with the ends
            // of rays i - 1 and i.
            if (i >= 1)
            {
                triangles.Add(0);
                triangles.Add(i);
                triangles.Add(i + 1);
            }
        }
        m.vertices = vertices.ToArray();
        m.triangles = triangles.ToArray();
        return m;
    }
}
