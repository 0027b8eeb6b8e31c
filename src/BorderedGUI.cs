using UnityEngine;

/// <summary>
/// GUI box-like element, that scales its borders with different scale to middle of it. This way 
/// it is scaling itself very nice, having its borders untouched.
/// </summary>
[AddComponentMenu("Scripts/GUI/BorderedGUI")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class BorderedGUI : MonoBehaviour
{
    /// <summary>
    /// UV position of left, top corner of sprite on texture. 
    /// </summary>
    public Vector2 UvStart = new Vector2();

    /// <summary>
    /// Width of sprite, in U and V coordinates. 
    /// </summary>
    public Vector2 UvWidth = new Vector2();

    /// <summary>
    /// Border width in world coordinates (in missions that's scaled sprite's pixels). 
    /// </summary>
    public Vector2 BorderWidth;

    /// <summary>
    /// Border width in UV. 
    /// </summary>
    public Vector2 BorderWidthUV;

    /// <summary>
    /// Dimensions of whole element. 
    /// </summary>
    public Vector2 Wymiary = new Vector2();

    /// <summary>
    /// Anchor point of element. 
    /// </summary>
    public eZaczepienie Zaczepienie;

    /// <summary>
    /// Anchor point of element. 
    /// </summary>
    public enum eZaczepienie { LewyGorny, PrawyGorny, LewyDolny, PrawyDolny, Center, LewyCenter }

    /// <summary>
    /// Desired position. 
    /// </summary>
    [HideInInspector]
    public Vector2 Pozycja = new Vector2();

    Vector3[] newVertices;
    Vector3[] newNormals;
    int[] newTriangles;
    Vector2[] newUVs;

    Mesh mesh;

    float org_pos;

    void Awake()
    {
        Build();
    }

    public void Build()
    {
        // Sixteen vertices form a 4x4 grid: rows and columns split at each border, so only the
        // middle cells stretch.
        newVertices = new Vector3[16];
        newNormals = new Vector3[16];
        newUVs = new Vector2[16];
        // 3 rows of 3 quads, 2 triangles each: 18 triangles, 54 indices.
        newTriangles = new int[3 * 18];

        int n = 0;
        // Row i of quads joins vertex row i (indices 4i..4i+3) to row i+1 (4i+4..4i+7), giving 3
        // quads per row.
        for (int i = 0; i != 3; ++i)
        {
            newTriangles[n++] = 0 + i * 4;
            newTriangles[n++] = 5 + i * 4;
            newTriangles[n++] = 1 + i * 4;

            newTriangles[n++] = 0 + i * 4;
            newTriangles[n++] = 4 + i * 4;
            newTriangles[n++] = 5 + i * 4;

            newTriangles[n++] = 1 + i * 4;
            newTriangles[n++] = 6 + i * 4;
            newTriangles[n++] = 2 + i * 4;

            newTriangles[n++] = 1 + i * 4;
            newTriangles[n++] = 5 + i * 4;
            newTriangles[n++] = 6 + i * 4;

            newTriangles[n++] = 2 + i * 4;
            newTriangles[n++] = 7 + i * 4;
            newTriangles[n++] = 3 + i * 4;

            newTriangles[n++] = 2 + i * 4;
            newTriangles[n++] = 6 + i * 4;
            newTriangles[n++] = 7 + i * 4;
        }

        // The mesh is kept and reused, because OnDrawGizmos calls Build on every gizmo draw.
        if (!mesh)
        {
            mesh = new Mesh();
            ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = mesh;
        }

        // Clear drops old triangles first, so assigning vertices cannot clash with indices from an
        // earlier build.
        mesh.Clear();

        mesh.vertices = newVertices;
        mesh.normals = newNormals;

        // Vertices must exist before SetTriangles, which checks its indices against the vertex
        // count.
        UpdateSize();
        UpdateUVs();

        mesh.subMeshCount = 1;
        mesh.SetTriangles(newTriangles, 0);

        // White vertex colors keep a vertex-colored shader from tinting the sprite.
        Color[] col = new Color[mesh.vertexCount];
        for(int i = 0; i < mesh.vertexCount; i ++)
        {
            col[i] = Color.white;
        }
        mesh.colors=col;
        
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Sets UV coordinates for mesh. Useful after changes to UvStart or UvWidth. 
    /// </summary>
    public void UpdateUVs()
    {
        // Needs Build to have run first, because newUVs and mesh are only created there. V is
        // flipped with 1 - y because UvStart is measured from the top, while UV origin is at the
        // bottom.
        float uvy;
        //poziom 1
        uvy = 1.0f - UvStart.y;
        //vtx 0, uv 0
        newUVs[0] = new Vector2(UvStart.x, uvy);
        //vtx 1, uv 1
        newUVs[1] = new Vector2(UvStart.x + BorderWidthUV.x, uvy);
        //vtx 2, uv 4
        newUVs[2] = new Vector2(UvStart.x + UvWidth.x - BorderWidthUV.x, uvy);
        //vtx 3, uv 5
        newUVs[3] = new Vector2(UvStart.x + UvWidth.x, uvy);

        //poziom 2
        uvy = 1.0f - UvStart.y - BorderWidthUV.y;
        //vtx 4, uv 2
        newUVs[4] = new Vector2(UvStart.x, uvy);
        //vtx 5, uv 3
        newUVs[5] = new Vector2(UvStart.x + BorderWidthUV.x, uvy);
        //vtx 6, uv 5
        newUVs[6] = new Vector2(UvStart.x + UvWidth.x - BorderWidthUV.x, uvy);
        //vtx 7, uv 6
        newUVs[7] = new Vector2(UvStart.x + UvWidth.x, uvy);

        //poziom 3
        uvy = 1.0f - UvStart.y - UvWidth.y + BorderWidthUV.y;
        //vtx 8, uv 8
        newUVs[8] = new Vector2(UvStart.x, uvy);
        //vtx 9, uv 9
        newUVs[9] = new Vector2(UvStart.x + BorderWidthUV.x, uvy);
        //vtx 10, uv 11
        newUVs[10] = new Vector2(UvStart.x + UvWidth.x - BorderWidthUV.x, uvy);
        //vtx 11, uv 12
        newUVs[11] = new Vector2(UvStart.x + UvWidth.x, uvy);

        //poziom 4        
        uvy = 1.0f - UvStart.y - UvWidth.y;
        //vtx 12, uv 14
        newUVs[12] = new Vector2(UvStart.x, uvy);
        //vtx 13, uv 15
        newUVs[13] = new Vector2(UvStart.x + BorderWidthUV.x, uvy);
        //vtx 14, uv 17
        newUVs[14] = new Vector2(UvStart.x + UvWidth.x - BorderWidthUV.x, uvy);
        //vtx 15, uv 18
        newUVs[15] = new Vector2(UvStart.x + UvWidth.x, uvy);

        // Assigning a new array is needed; writing into newUVs alone does not reach the mesh.
        mesh.uv = newUVs;
    }

    /// <summary>
    /// Sets size and position of mesh to put in a box. Useful after changes to Wymiary or Pozycja. 
    /// </summary>
    public void UpdateSize()
    {
        //poziom 1
        float vy = 0;

        //vtx 0, uv 0
        newVertices[0] = new Vector3(0, vy, 0);
        //vtx 1, uv 1
        newVertices[1] = new Vector3(BorderWidth.x, vy, 0);
        //vtx 2, uv 2
        newVertices[2] = new Vector3(Wymiary.x - BorderWidth.x, vy, 0);
        //vtx 3, uv 3
        newVertices[3] = new Vector3(Wymiary.x, vy, 0);

        //poziom 2
        vy = BorderWidth.y;

        //vtx 4, uv 4
        newVertices[4] = new Vector3(0, vy, 0);
        //vtx 5, uv 5
        newVertices[5] = new Vector3(BorderWidth.x, vy, 0);
        //vtx 6, uv 6		
        newVertices[6] = new Vector3(Wymiary.x - BorderWidth.x, vy, 0);
        //vtx 7, uv 7
        newVertices[7] = new Vector3(Wymiary.x, vy, 0);

        //poziom 3
        vy = Wymiary.y - BorderWidth.y;

        //vtx 8, uv 8
        newVertices[8] = new Vector3(0, vy, 0);
        //vtx 9, uv 9
        newVertices[9] = new Vector3(BorderWidth.x, vy, 0);
        //vtx 10, uv 10
        newVertices[10] = new Vector3(Wymiary.x - BorderWidth.x, vy, 0);
        //vtx 11, uv 11
        newVertices[11] = new Vector3(Wymiary.x, vy, 0);

        //poziom 4
        vy = Wymiary.y;

        //vtx 12, uv 12
        newVertices[12] = new Vector3(0, vy, 0);
        //vtx 13, uv 13
        newVertices[13] = new Vector3(BorderWidth.x, vy, 0);
        //vtx 14, uv 14
        newVertices[14] = new Vector3(Wymiary.x - BorderWidth.x, vy, 0);
        //vtx 15, uv 15
        newVertices[15] = new Vector3(Wymiary.x, vy, 0);

        //korygowanie pozycji wzgl. zaczepienia
        Vector2 pos = Pozycja;
        // Shifts the grid so Pozycja lands on the chosen anchor. For Center with Wymiary (100,
        // 40), pos moves by (-50, -20).
        switch (Zaczepienie)
        {
            case eZaczepienie.Center:
                pos.x -= Wymiary.x / 2.0f;
                pos.y -= Wymiary.y / 2.0f;
                break;

            case eZaczepienie.PrawyGorny:
                pos.x -= Wymiary.x;
                break;

            case eZaczepienie.LewyDolny:
                pos.y -= Wymiary.y;
                break;

            case eZaczepienie.PrawyDolny:
                pos.x -= Wymiary.x;
                pos.y -= Wymiary.y;
                break;
            case eZaczepienie.LewyCenter:
                pos.y -= Wymiary.y * 0.5f; 
                break;

            default:
                break;
        }

        //przesuwanie swojej pozycji na zadana pozycje
        for (int i = 0; i != 16; ++i)
        {
            // Vertices are rebuilt from zero on each call, so repeated UpdateSize calls do not add
            // up offsets.
            newVertices[i].x += pos.x;
            newVertices[i].y += pos.y;
        }

        mesh.vertices = newVertices;
        // Bounds follow the moved vertices so culling uses the new box.
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Rebuilds in the editor too, so inspector edits show without entering play mode.
    /// </summary>
    void OnDrawGizmos()
    {
        Build();
    }

}
