/*
 * Builds a flat beam each frame, from a point below startMarker to endPoint. The beam is drawn
 * twice from the same sampled points: as a triangle mesh written into meshFilter's mesh, and as a
 * LineRenderer path. OnEnable spawns the start, end and effect objects and takes the LineRenderer
 * from the effect; OnDisable destroys all three, so the beam only draws while the component is
 * enabled. Update sets the beam's height and calls RegenerateMesh, which samples points through
 * Interpolate and passes them to ShootBeamInDir to place the line and the end pieces.
 */
using System.Collections.Generic;
using UnityEngine;


public class BeamBuilder : MonoBehaviour
{
    private GameObject beamStart;
    private GameObject beamEnd;
    private GameObject beamEffect;
    public GameObject beamStartPrefab;
    public GameObject beamEndPrefab;
    public GameObject beamEffectPrefab;
    private LineRenderer line;
    public Vector3 startPoint;
    public Vector3 endPoint;

    public float baseWidth;
    public float width;
    /// <summary>
    /// Number of segments the full path is split into; Interpolate divides by it, so sample i sits
    /// at fraction i / steps.
    /// </summary>
    public int steps;

    public MeshFilter meshFilter;

    public bool done;

    public float textureScrollSpeed = 8.0f;
    public float textureLengthScale = 3.0f;

    public int stop;

    public bool increase;

    public bool decrease;

    /// <summary>
    /// Exponent that bends the path: x follows fraction^pow and z follows fraction^(1/pow), so 1
    /// gives a straight line.
    /// </summary>
    public float pow = 1;

    public float beamDepth;

    public GameObject startMarker;
    public GameObject endMarker;

    public GameObject sphere;

    public GameObject holder;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        beamStart = Instantiate(beamStartPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        beamEnd = Instantiate(beamEndPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        beamEffect = Instantiate(beamEffectPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        line = beamEffect.GetComponent<LineRenderer>();
    }

    void OnDisable()
    {
        Destroy(beamStart);
        Destroy(beamEnd);
        Destroy(beamEffect);
    }

    // Update is called once per frame
    void Update()
    {
        // The start is read from startMarker every frame, but only endPoint's y is written here;
        // it is set to the lowered start height so the whole beam lies in one horizontal plane.
        startPoint = startMarker.transform.position;
        startPoint.y -= beamDepth;
        endPoint.y = startPoint.y;

        // Must run after startPoint and endPoint are set, since the mesh and line are built only
        // from them.
        RegenerateMesh();

        done = true;

        endMarker.transform.position = endPoint + new Vector3(0, 1, 0);
    }

    public void RegenerateMesh()
    {
        float localPow = pow;

        float yVal = startPoint.y;
        float halfWidth = width / 2;

        // The mesh is cleared and refilled on every call, so nothing from the previous frame's
        // geometry survives.
        Mesh mesh = meshFilter.mesh;

        mesh.Clear();


        List<Vector3> vertices = new List<Vector3>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> indicies = new List<int>();

        Vector3 startIncrease;
        Vector3 endIncrease;
        // The two current edge points start half a width either side of the start along x. Which
        // one is on the -x side flips when the beam heads toward -z, mirroring the offsets in the
        // loop. Example: start x 5, width 2, heading +z gives startIncrease x 4 and endIncrease x
        // 6.
        if (startPoint.z > endPoint.z)
        {
            endIncrease = new Vector3(startPoint.x - halfWidth, yVal, startPoint.z);
            startIncrease = new Vector3(startPoint.x + halfWidth, yVal, startPoint.z);
        }
        else
        {
            startIncrease = new Vector3(startPoint.x - halfWidth, yVal, startPoint.z);
            endIncrease = new Vector3(startPoint.x + halfWidth, yVal, startPoint.z);
        }

        int baseIndex = 0;
        int pastIndex = 0;

        int lastPastIndex = 0;
        int lastPresentIndex = 0;

        bool firstTime = true;

        Vector3 pastPoint = new Vector3(startPoint.x, yVal, startPoint.z);
        float angle;
        float rads;

        Vector3 presentDecrease = Vector3.zero;
        Vector3 presentIncrease = Vector3.zero;

        const byte ST_LEFT = 1;
        const byte ST_RIGHT = 2;
        const byte ST_BOTH = 3;

        // Starting at ST_LEFT makes the first pass take the ST_RIGHT branch, and the two branches
        // alternate after that.
        byte previousState = ST_LEFT;
        byte presentState;

        Vector3 initialVector = new Vector3(0, 0, 1);

        List<Vector3> linePoints = new List<Vector3>();

        // The start point heads the line path, so linePoints always holds at least one point;
        // ShootBeamInDir relies on that when it reads points[0].
        linePoints.Add(pastPoint);
        // stop shortens the beam by leaving out the last steps. With steps minus stop below 1 the
        // loop never runs and only the start point is added.
        for (int i = 1; i <= steps - stop; i++)
        {
            presentState = ST_BOTH;

            // Sampled against the full steps count, not steps minus stop, so a nonzero stop ends
            // the beam short of endPoint.
            Vector3 presentPoint = Interpolate(startPoint, endPoint, i, steps);
            linePoints.Add(presentPoint);

            if (startPoint.z > endPoint.z)
            {
                // Vector3.Angle is unsigned (0 to 180 degrees) from the forward axis: -z here, +z
                // in the other branch. Negating it when the segment moves toward +x gives it a
                // side. The two new edge points then sit half a width either side of presentPoint;
                // for a segment straight along the axis the angle is 0 and they shift only in x.
                angle = Vector3.Angle(new Vector3(0, 0, -1), presentPoint - pastPoint);

                if (presentPoint.x > pastPoint.x)
                    angle = -angle;

                presentDecrease = new Vector3(
                presentPoint.x + Mathf.Cos(angle * Mathf.Deg2Rad) * halfWidth,
                yVal,
                presentPoint.z - Mathf.Sin(angle * Mathf.Deg2Rad) * halfWidth);

                presentIncrease = new Vector3(
                    presentPoint.x - Mathf.Cos(angle * Mathf.Deg2Rad) * halfWidth,
                    yVal,
                    presentPoint.z + Mathf.Sin(angle * Mathf.Deg2Rad) * halfWidth);
            }
            else
            {
                angle = Vector3.Angle(initialVector, presentPoint - pastPoint);

                if (presentPoint.x > pastPoint.x)
                    angle = -angle;

                presentDecrease = new Vector3(
                presentPoint.x - Mathf.Cos(angle * Mathf.Deg2Rad) * halfWidth,
                yVal,
                presentPoint.z - Mathf.Sin(angle * Mathf.Deg2Rad) * halfWidth);

                presentIncrease = new Vector3(
                    presentPoint.x + Mathf.Cos(angle * Mathf.Deg2Rad) * halfWidth,
                    yVal,
                    presentPoint.z + Mathf.Sin(angle * Mathf.Deg2Rad) * halfWidth);
            }

            float lineSlope = (startIncrease.z - endIncrease.z) / (startIncrease.x - endIncrease.x);

            float lineYIntercept = startIncrease.z - (lineSlope * startIncrease.x);

            // Each pass emits one triangle of three new vertices: the two current edge points plus
            // one new edge point. That new point then replaces endIncrease on ST_LEFT or
            // startIncrease on ST_RIGHT. Vertices are never shared, so index n is always vertex n.
            presentState = previousState == ST_LEFT ? ST_RIGHT : ST_LEFT;

            if (presentState == ST_LEFT)
            {
                vertices.Add(startIncrease);
                indicies.Add(pastIndex);
                normals.Add(Vector3.up);

                uvs.Add(new Vector2(1.0f, 0.0f));

                pastIndex++;


                vertices.Add(endIncrease);
                indicies.Add(pastIndex);
                normals.Add(Vector3.up);

                uvs.Add(new Vector2(0.0f, 0.0f));

                pastIndex++;

                vertices.Add(presentDecrease);
                indicies.Add(pastIndex);
                normals.Add(Vector3.up);

                uvs.Add(new Vector2(0.0f, 1.0f));

                pastIndex++;

                endIncrease = presentDecrease;
            }
            else
            {
                vertices.Add(startIncrease);
                indicies.Add(pastIndex);
                normals.Add(Vector3.up);

                uvs.Add(new Vector2(1.0f, 0.0f));

                pastIndex++;

                vertices.Add(endIncrease);
                indicies.Add(pastIndex);
                normals.Add(Vector3.up);

                uvs.Add(new Vector2(0.0f, 0.0f));

                pastIndex++;

                vertices.Add(presentIncrease);
                indicies.Add(pastIndex);
                normals.Add(Vector3.up);

                uvs.Add(new Vector2(1.0f, 1.0f));

                pastIndex++;

                startIncrease = presentIncrease;
            }

            previousState = presentState;

            pastPoint = presentPoint;
        }

        // One more triangle closes the end, using the branch the loop would have taken next and
        // the edge points from the last pass. Example: steps 4, stop 0 gives 4 loop triangles plus
        // this one, 15 vertices and 5 line points.
        if (previousState == ST_RIGHT)
        {
            vertices.Add(startIncrease);
            indicies.Add(pastIndex);
            normals.Add(Vector3.up);

            uvs.Add(new Vector2(1.0f, 0.0f));

            pastIndex++;

            vertices.Add(endIncrease);
            indicies.Add(pastIndex);
            normals.Add(Vector3.up);

            uvs.Add(new Vector2(0.0f, 0.0f));

            pastIndex++;

            vertices.Add(presentDecrease);

            indicies.Add(pastIndex);
            normals.Add(Vector3.up);

            uvs.Add(new Vector2(0.0f, 1.0f));

            pastIndex++;

            endIncrease = presentDecrease;
        }
        else
        {
            vertices.Add(startIncrease);
            normals.Add(Vector3.up);
            uvs.Add(new Vector2(1.0f, 0.0f));

            indicies.Add(pastIndex);
            pastIndex++;

            vertices.Add(endIncrease);
            indicies.Add(pastIndex);
            normals.Add(Vector3.up);
            uvs.Add(new Vector2(0.0f, 0.0f));

            pastIndex++;

            vertices.Add(presentIncrease);
            indicies.Add(pastIndex);
            normals.Add(Vector3.up);
            uvs.Add(new Vector2(1.0f, 1.0f));

            pastIndex++;

            startIncrease = presentIncrease;
        }

        // Vertices, normals and uvs are filled in step, so the arrays have matching lengths; every
        // normal points up because the strip lies flat.
        mesh.vertices = vertices.ToArray();
        mesh.normals = normals.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.triangles = indicies.ToArray();
        mesh.RecalculateBounds();
        pow = localPow;

        ShootBeamInDir(linePoints.ToArray());
    }

    private Vector3 Interpolate(Vector3 start, Vector3 end, float current, float total)
    {
        // Example with pow 2, steps 4, i 1: the fraction is 0.25, so x moves 0.0625 of the way and
        // z 0.5 of the way. Mathf.Lerp clamps its t, and every point keeps start.y.
        float percentage = current / total;

        return new Vector3(
            Mathf.Lerp(start.x, end.x, Mathf.Pow(percentage, pow)),
            start.y,
            Mathf.Lerp(start.z, end.z, Mathf.Pow(percentage, 1 / pow)));
    }

    void ShootBeamInDir(Vector3[] points)
    {

        line.SetVertexCount(points.Length);
        line.SetPosition(0, points[0]);

        line.widthMultiplier = width;

        beamStart.transform.position = points[0];
        beamEnd.transform.position = points[points.Length - 1];

        for (int i = 1; i < points.Length; i++)
        {
            line.SetPosition(i, points[i]);
        }

        beamStart.transform.localRotation = Quaternion.identity;

        // beamEnd is turned to face the previous point only when the path has two or more points.
        if (points.Length > 1)
        {
            beamEnd.transform.LookAt(points[points.Length - 2]);
        }

        // Texture tiling uses the straight start-to-end distance, not the curve length: distance
        // 12 with textureLengthScale 3 repeats the texture 4 times. Writing sharedMaterial changes
        // the material for every renderer that uses it, and the offset keeps decreasing each frame
        // so the texture scrolls.
        float distance = Vector3.Distance(points[0], points[points.Length - 1]);

        line.sharedMaterial.mainTextureScale = new Vector2(distance / textureLengthScale, 1);
        line.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeed, 0);
    }
}
