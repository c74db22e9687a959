using UnityEngine;
using CydaLin.Paths;

/// <summary>
/// Creates a path randomly, that can be tweaked with sliders.
/// </summary>
[RequireComponent(typeof(CardinalPath))]
public class CreateRandomPath : MonoBehaviour
{
    /// <summary>
    /// Number of nodes included in the path
    /// </summary>
	[Range(4f, 32f)]
    public int nodeCount = 16;

    /// <summary>
    /// Smallest radius for a path
    /// </summary>
	[Range(20f, 60f)]
    public float minRadius = 25;

    /// <summary>
    /// Largest radius for a path
    /// </summary>
	[Range(20f, 60f)]
    public float maxRadius = 55;

    /// <summary>
    /// Maximum height of the path.
    /// </summary>
	[Range(0, 20)]
    public float maxHeight = 10;

    public void Generate()
    {
        Vector3[] nodes = new Vector3[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            // Nodes are evenly spaced by angle around the Y axis. With 16 nodes they are 22.5
            // degrees apart.
            float radian = (float)i * Mathf.PI * 2f / nodeCount;
            float radius = Random.Range(minRadius, maxRadius);
            Vector3 node;
            node.x = Mathf.Cos(radian) * radius;
            // Height is uniform between 0 and maxHeight. The float overload applies because
            // maxHeight is a float.
            node.y = Random.Range(0, maxHeight);
            node.z = Mathf.Sin(radian) * radius;
            nodes[i] = node;
        }

        CardinalPath path = GetComponent<CardinalPath>();
        path.SetNodes(nodes);
    }
}
