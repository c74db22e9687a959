/*
 * Generates a ribbon mesh by stepping the MoveAlongPath component from distance 0 to the path's
 * length and sampling its transform at each step. Wherever the rotation has turned far enough, and
 * at the very end, it adds a left/right vertex pair offset by half the width, with up normals and
 * a u coordinate that grows with distance. Each new pair is joined to the previous one with two
 * triangles. The mesh goes to a MeshFilter on the path's GameObject, and Build leaves
 * move.distance at the path's end.
 */
using System.Collections.Generic;
using UnityEngine;
using CydaLin.Paths;
using CydaLin;

/// <summary>
/// Builds a strip mesh along a path and assigns it to the path's MeshFilter.
/// </summary>
[RequireComponent(typeof(MoveAlongPath))]
public class BuildMeshAlongPath : MonoBehaviour
{
    /// <summary>
    /// Width of the trail produced.
    /// </summary>
    [Range(1f, 50)]
    public float width = 6;

    /// <summary>
    /// Generates another two set of vertices once a certain angle is passed.
    /// </summary>
    [Range(0.5f, 5f)]
    public float deltaAngle = 3;

    /// <summary>
    /// Texture u per unit of path distance; at 0.1, a point 30 units along gets u = 3.
    /// </summary>
    [Range(0.01f, 1f)]
    public float uvxPerUnit = 0.1f;

    /// <summary>
    /// Distance advanced per sample; smaller values follow the curve more closely but take more
    /// loop iterations.
    /// </summary>
    [Range(0.01f, 1f)]
    public float stepDistance = 0.05f;

    public void Build()
    {
        List<Vector3> vertices = new List<Vector3>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();

        MoveAlongPath move = GetComponent<MoveAlongPath>();
        Transform tm = move.transform;
        float length = move.path.length;
        // The loop reads tm.position and tm.rotation after every distance update. A length of 0 or
        // less skips the loop and leaves two vertices with no triangles.
        move.distance = 0;
        Quaternion lastRotation;

        // add initial vertices
        vertices.Add(tm.position - tm.right * (width * 0.5f));
        vertices.Add(tm.position + tm.right * (width * 0.5f));
        normals.Add(tm.up);
        normals.Add(tm.up);
        uv.Add(new Vector2(0, 1));
        uv.Add(new Vector2(0, 0));

        // add new vertices if rotation changed
        lastRotation = tm.rotation;
        while (move.distance < length)
        {
            // The clamp makes the last step land exactly on length, so the end check below holds
            // and the loop stops. With a length of 1 and a step of 0.3, the distances run 0.3,
            // 0.6, 0.9, then 1.2 clamped to 1.
            move.distance = Mathf.Clamp(move.distance + stepDistance, 0, length);

            // Straight stretches add no vertices. Forcing a pair at the end closes the strip at
            // the path's end.
            if (Quaternion.Angle(lastRotation, tm.rotation) >= deltaAngle || move.distance == length)
            {
                lastRotation = tm.rotation;

                // add new vertices
                vertices.Add(tm.position - tm.right * (width * 0.5f));
                vertices.Add(tm.position + tm.right * (width * 0.5f));
                normals.Add(tm.up);
                normals.Add(tm.up);
                uv.Add(new Vector2(move.distance * uvxPerUnit, 1));
                uv.Add(new Vector2(move.distance * uvxPerUnit, 0));
                // The previous pair sits at Count-4 (left) and Count-3 (right), and the new pair
                // at Count-2 and Count-1. After the first new pair (Count 4), this gives the
                // triangles 0,2,1 and 1,2,3.
                triangles.Add(vertices.Count - 4);
                triangles.Add(vertices.Count - 2);
                triangles.Add(vertices.Count - 3);
                triangles.Add(vertices.Count - 3);
                triangles.Add(vertices.Count - 2);
                triangles.Add(vertices.Count - 1);
            }
        }

        // create mesh
        Mesh mesh = new Mesh();
        mesh.vertices = vertices.ToArray();
        mesh.normals = normals.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateBounds();
        move.path.gameObject.SafeGetComponent<MeshFilter>().sharedMesh = mesh;
    }
}
