/*
 * Builds a flat ring mesh and hands it to an ST_CustomPrimitiveMesh on the same object. Create
 * fills the vertex array for the chosen shape, adds the primitive mesh and pushes the vertices to
 * it through UpdateMesh. Later edits to the array returned by GetVertices appear after another
 * UpdateMesh.
 */
using UnityEngine;

public class ST_CustomMesh : MonoBehaviour
{
    public struct Vertex
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 UV;
    }

    public enum MeshType
    {
        CIRCLE,
    }

    [System.Serializable]
    public class CircleParameter
    {
        public int DivideCount;
        public float InnerRadius;
        public float OuterRadius;
        public Vector3 Axis = Vector3.forward;
    }

    public bool CreateOnAwake = false;
    public MeshType Type;
    public Material Material;
    public CircleParameter Circle;

    private Vertex[] mVertices;
    private ST_CustomPrimitiveMesh mMesh;

    /// <summary>
    /// Creates a child object that shares the parent's tag and layer and sits at the parent's
    /// origin with no rotation or scale.
    /// </summary>
    public static ST_CustomMesh CreateCustomMesh(GameObject iParent)
    {
        GameObject gameObject = new GameObject();
        gameObject.tag = iParent.tag;
        gameObject.layer = iParent.layer;

        Transform transform = gameObject.transform;
        transform.parent = iParent.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        return gameObject.AddComponent<ST_CustomMesh>();
    }

    public void Create()
    {
        switch(Type)
        {
            case MeshType.CIRCLE:    CreateCircle();    break;
        }

        UpdateMesh();
    }

    public Vertex[] GetVertices()
    {
        return mVertices;
    }

    /// <summary>
    /// Needs Create to have run first, since the primitive mesh is only added there.
    /// </summary>
    public void UpdateMesh()
    {
        mMesh.Clear();

        foreach(Vertex vertex in mVertices)
        {
            mMesh.AddVertex(vertex.Position, vertex.Color, vertex.UV);
        }

        mMesh.SetMaterial(Material);
    }

    private void Awake()
    {
        mVertices = null;
        mMesh = null;

        if(CreateOnAwake)
        {
            Create();
        }
    }

    private void CreateCircle()
    {
        // There is one inner and one outer vertex per step, plus a repeat of the first angle. For
        // example, DivideCount 4 gives 10 vertices at 0, 90, 180, 270 and 360 degrees.
        int vertexCountMax = (Circle.DivideCount + 1) * 2;

        mVertices = new Vertex[vertexCountMax];

        for(int i = 0; i < Circle.DivideCount + 1; i++)
        {
            // The repeated 360 degree pair closes the ring with its own texture coordinate u of 1,
            // so the texture does not jump back from 1 to 0 across one segment.
            float theta = 360.0f * ((float)i / (float)Circle.DivideCount);
            Quaternion rotation = Quaternion.AngleAxis(theta, Circle.Axis);

            mVertices[i * 2 + 0].Position = rotation * (Vector3.up * Circle.InnerRadius);
            mVertices[i * 2 + 1].Position = rotation * (Vector3.up * Circle.OuterRadius);
            mVertices[i * 2 + 0].Color = Color.white;
            mVertices[i * 2 + 1].Color = Color.white;
            // v is 0 on the inner edge and 1 on the outer edge.
            mVertices[i * 2 + 0].UV = Vector2.up * 0.0f + Vector2.right * ((float)i / (float)Circle.DivideCount);
            mVertices[i * 2 + 1].UV = Vector2.up * 1.0f + Vector2.right * ((float)i / (float)Circle.DivideCount);
        }

        mMesh = gameObject.AddComponent<ST_CustomPrimitiveMesh>();
        mMesh.Initialize(vertexCountMax, ST_CustomPrimitiveMesh.IndexMode.STRIP);
    }
}
