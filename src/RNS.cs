/*
 * Builds a cubic Hermite spline through added points and samples it by a 0..1 time mapped linearly
 * onto the summed straight-line node distances. Callers Clear, AddNode each point, then
 * BuildSpline before GetPosition; BuildSpline needs at least two nodes. Each segment's
 * coefficients are stored as a matrix on its start node, so one matrix-vector product evaluates a
 * point.
 */
using UnityEngine;
using System.Collections.Generic;

public class RNSData
{
    /// <summary>
    /// distance is the straight length to the next node (0 on the last), and m holds the transposed
    /// coefficient matrix of the segment starting here.
    /// </summary>
    public Vector3 position;
    public Vector3 velocity;
    public float distance;
    public Matrix4x4 m;
}

public class RNS : MonoBehaviour 
{
    float m_fTestPosition;
    int nodeCount;

    float maxDistance;
    public float MaxDistance
    {
        get
        {
            return maxDistance;
        }
    }

    Matrix4x4   hermite;



    List<RNSData>      m_Nodes = new List<RNSData>();

    void Awake()
    {
        // Cubic Hermite basis; multiplied with rows p0, p1, t0, t1 it yields the coefficients of t
        // cubed, t squared, t and 1.
        hermite.SetRow(0, new Vector4(2, -2, 1, 1));
        hermite.SetRow(1, new Vector4(-3, 3, -2, -1));
        hermite.SetRow(2, new Vector4(0, 0, 1, 0));
        hermite.SetRow(3, new Vector4(1, 0, 0, 0));

    }

    public void AddNode(Vector3 pos)
    {
        RNSData newNode = new RNSData();
        if (nodeCount == 0)
        {
        }
        else
        {
            m_Nodes[nodeCount - 1].distance = (m_Nodes[nodeCount - 1].position - pos).magnitude;
        }

        newNode.position = pos;

        m_Nodes.Add(newNode);

        nodeCount++;

        return;
    }

    public void Clear()
    {
        m_Nodes.Clear();

        nodeCount = 0;
    }

    public void BuildSpline()
    {
        maxDistance = 0.0f;
        
        for (int i = 1; i < m_Nodes.Count; i ++)
        {
            float distance = (m_Nodes[i - 1].position - m_Nodes[i].position).magnitude;

            maxDistance += distance;

            m_Nodes[i - 1].distance = distance;
        }
        Vector3 p0, p1;
        
        for (int i = 1; i < m_Nodes.Count - 1; i ++)
        {

            // Interior tangents are the unit vector to the next node minus the unit vector to the
            // previous one, bisecting the turn; on a straight run this is just the forward
            // direction.
            p0 = m_Nodes[i + 1].position - m_Nodes[i].position;
            p1 = m_Nodes[i - 1].position - m_Nodes[i].position;

            p0.Normalize();
            p1.Normalize();

            m_Nodes[i].velocity = 
                p0 - p1;

            m_Nodes[i].velocity.Normalize();

        }

        // Start must be set before end: with only two nodes GetEndVelocity reads the start tangent
        // just computed.
        m_Nodes[0].velocity = GetStartVelocity(0);        
        m_Nodes[nodeCount-1].velocity = GetEndVelocity(nodeCount - 1);
     
        for (int i = 0; i != m_Nodes.Count-1; i++)
        {
            // Unit tangents are scaled by the segment length to match the segment's scale in the
            // Hermite form.
            Vector3 tan0 = m_Nodes[i].velocity * m_Nodes[i].distance;
            Vector3 tan1 = m_Nodes[i + 1].velocity * m_Nodes[i].distance;

            Matrix4x4 geom = new Matrix4x4();

            // Unity's indexer is column-major (row + 4 * column), so 0, 4, 8 fill row 0 with the
            // start position, row 1 gets the end, rows 2 and 3 the tangents.
            geom[0] = m_Nodes[i].position.x;
            geom[4] = m_Nodes[i].position.y;
            geom[8] = m_Nodes[i].position.z;

            geom[1] = m_Nodes[i+1].position.x;
            geom[5] = m_Nodes[i + 1].position.y;
            geom[9] = m_Nodes[i + 1].position.z;

            geom[2] = tan0.x;
            geom[6] = tan0.y;
            geom[10] = tan0.z;

            geom[3] = tan1.x;
            geom[7] = tan1.y;
            geom[11] = tan1.z;

            geom = hermite * geom;

            m_Nodes[i].m = geom.transpose;

        }

    }

    public Vector3 GetPosition(float time)
    {
        if (time >= 1f)
        {
            return m_Nodes[m_Nodes.Count - 1].position; // go to end
        }else
        if (time <= 0f)
        {
            return m_Nodes[0].position; // go to start
        }

        // Time becomes a distance along the polyline, then the loop finds its segment. With
        // lengths 2, 3 and 5 (total 10), time 0.6 gives 6 units, passes the first two segments (5
        // units) and evaluates segment 2 at (6 - 5) / 5 = 0.2.
        float linear_time = time * maxDistance;

        float distance_so_far = 0f;

        int dest = 0;

        for (; distance_so_far + m_Nodes[dest].distance < linear_time && dest < m_Nodes.Count; distance_so_far +=m_Nodes[dest].distance,dest++ )
        {
            
        }

        // Clamps to the last segment's start, Count - 2, when the walk reaches the final node.
        if (dest >= m_Nodes.Count - 1)
        {
            dest = m_Nodes.Count - 1 - 1;
        }

        float node_place = linear_time - distance_so_far;

        node_place /= m_Nodes[dest].distance;

        // Powers of the local parameter in the order the coefficient matrix expects; the w of 1
        // adds the constant term, and the Vector4 result narrows to a Vector3.
        Vector4 vect = new Vector4(node_place * node_place * node_place, node_place * node_place, node_place, 1);

        return m_Nodes[dest].m * vect;


    }

    Vector3 GetStartVelocity(int index)
    {
        // Three times the unit chord minus the neighbour's tangent, halved; on a straight run this
        // gives (3 - 1) / 2 = 1 along the chord, matching the unit interior tangents.
        Vector3 result1 =  (3 * (m_Nodes[index + 1].position - m_Nodes[index].position)) / m_Nodes[index].distance;
        return (result1 - m_Nodes[index + 1].velocity) * 0.5f;
    }

    Vector3 GetEndVelocity(int index)
    {
        Vector3 result1 = (3 * (m_Nodes[index].position - m_Nodes[index - 1].position)) / m_Nodes[index - 1].distance;
        return (result1 - m_Nodes[index-1].velocity) * 0.5f;
    }

    public float GetMaxLength()
    {
        return maxDistance;
    }

    void OnDrawGizmos()
    {
    }
}
