/*
 * Draws an ARCore tracked plane as a mesh with a soft edge. Initialize must be called with the
 * plane first; until then Update does nothing. Each Update rebuilds the mesh only when the
 * boundary polygon changes. The mesh has an outer ring of clear vertices on the boundary and an
 * inner ring of white vertices pulled toward the center. The material is chosen through the static
 * ms_bChangePlane flag and GlobalConstant.g_bShowTrackedPlaneShow. The object destroys itself once
 * its plane is subsumed by another.
 */
using System.Collections.Generic;
using GoogleARCore;
using UnityEngine;

public class MyTrackedPlaneVisualizer : UnityEngine.MonoBehaviour
{
    public static bool ms_bChangePlane = true;
    public Material matGrid;
    public Material matARPlane;
    static int s_PlaneCount = 0;

    TrackedPlane m_TrackedPlane = null;
    readonly Color[] k_PlaneColors = new Color[] { new Color(1.0f, 1.0f, 1.0f) };
    Mesh m_Mesh;
    MeshRenderer m_MeshRenderer;
    List<Vector3> m_PreviousFrameMeshVertices = new List<Vector3>();
    List<Vector3> m_MeshVertices = new List<Vector3>();
    Vector3 m_PlaneCenter = new Vector3();
    List<Color> m_MeshColors = new List<Color>();
    List<int> m_MeshIndices = new List<int>();

    public void Awake()
    {
        m_Mesh = GetComponent<MeshFilter>().mesh;
        m_MeshRenderer = GetComponent<MeshRenderer>();
    }

    public void Update()
    {
        if (m_TrackedPlane == null)
            return;

        // A plane merged into another is no longer drawn on its own, so this visualizer removes
        // itself.
        if (m_TrackedPlane.SubsumedBy != null)
        {
            Destroy(gameObject);
            return;
        }

        if (matARPlane != null && ms_bChangePlane)
        {
            if (GlobalConstant.g_bShowTrackedPlaneShow)
                m_MeshRenderer.sharedMaterial = matGrid;
            else
                m_MeshRenderer.sharedMaterial = matARPlane;
        }
        else
        {
            m_MeshRenderer.enabled = GlobalConstant.g_bShowTrackedPlaneShow;
        }

        _UpdateMeshIfNeeded();
    }

    public void Initialize(TrackedPlane plane)
    {
        m_TrackedPlane = plane;
        // Cycles through k_PlaneColors using a counter shared by all instances.
        m_MeshRenderer.material.SetColor("_GridColor", k_PlaneColors[s_PlaneCount++ % k_PlaneColors.Length]);
        m_MeshRenderer.material.SetFloat("_UvRotation", UnityEngine.Random.Range(0.0f, 360.0f));

        // Runs an Update at once so the mesh exists before the next frame.
        Update();
    }

    void _UpdateMeshIfNeeded()
    {
        m_TrackedPlane.GetBoundaryPolygon(m_MeshVertices);

        if (_AreVerticesListsEqual(m_PreviousFrameMeshVertices, m_MeshVertices))
        {
            return;
        }

        // The copy is taken before the inner ring is appended, so it holds only the boundary for
        // next frame's comparison.
        m_PreviousFrameMeshVertices.Clear();
        m_PreviousFrameMeshVertices.AddRange(m_MeshVertices);
        m_PlaneCenter = m_TrackedPlane.CenterPose.position;
        int boundaryVertexCount = m_MeshVertices.Count;

        m_MeshColors.Clear();
        // The first boundaryVertexCount colors are clear and belong to the outer ring, so the
        // border fades out.
        for (int i = 0; i < boundaryVertexCount; i++)
        {
            m_MeshColors.Add(Color.clear);
        }

        for (int i = 0; i < boundaryVertexCount; i++)
        {
            Vector3 v = m_MeshVertices[i];
            Vector3 d = v - m_PlaneCenter;
            // The inner ring sits 0.2 units in, but never more than 20% of the distance to the
            // center: at distance 2 the scale is 0.9, and at 0.5 it is capped to 0.8.
            float scale = 1.0f - Mathf.Min(0.2f / d.magnitude, 0.2f);
            m_MeshVertices.Add((scale * d) + m_PlaneCenter);
            m_MeshColors.Add(Color.white);
        }

        m_MeshIndices.Clear();
        int firstOuterVertex = 0;
        int firstInnerVertex = boundaryVertexCount;

        // Fills the inner ring as a fan from its first vertex; for 4 vertices this gives triangles
        // (4,5,6) and (4,6,7).
        for (int i = 0; i < boundaryVertexCount - 2; ++i)
        {
            m_MeshIndices.Add(firstInnerVertex);
            m_MeshIndices.Add(firstInnerVertex + i + 1);
            m_MeshIndices.Add(firstInnerVertex + i + 2);
        }

        // Each boundary edge gets two triangles joining the outer and inner rings; the modulo
        // joins the last edge back to vertex 0.
        for (int i = 0; i < boundaryVertexCount; ++i)
        {
            int outerVertex1 = firstOuterVertex + i;
            int outerVertex2 = firstOuterVertex + ((i + 1) % boundaryVertexCount);
            int innerVertex1 = firstInnerVertex + i;
            int innerVertex2 = firstInnerVertex + ((i + 1) % boundaryVertexCount);
            m_MeshIndices.Add(outerVertex1);
            m_MeshIndices.Add(outerVertex2);
            m_MeshIndices.Add(innerVertex1);
            m_MeshIndices.Add(innerVertex1);
            m_MeshIndices.Add(outerVertex2);
            m_MeshIndices.Add(innerVertex2);
        }

        // Clearing first means the old indices can't refer past the new vertex count.
        m_Mesh.Clear();

        m_Mesh.SetVertices(m_MeshVertices);
        m_Mesh.SetIndices(m_MeshIndices.ToArray(), MeshTopology.Triangles, 0);
        m_Mesh.SetColors(m_MeshColors);
    }

    bool _AreVerticesListsEqual(List<Vector3> firstList, List<Vector3> secondList)
    {
        if (firstList.Count != secondList.Count)
        {
            return false;
        }

        for (int i = 0; i < firstList.Count; i++)
        {
            // Unity's Vector3 inequality is approximate, so tiny jitter does not trigger a
            // rebuild.
            if (firstList[i] != secondList[i])
            {
                return false;
            }
        }

        return true;
    }
}
