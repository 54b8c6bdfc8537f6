/*
 * Keeps a fixed-capacity vertex buffer behind a Unity Mesh. Awake adds the renderer and filter,
 * and Initialize sizes the buffers and prebuilds indices for list or strip drawing. AddVertex and
 * Clear edit the buffer and mark it dirty. LateUpdate then rebuilds the Mesh at most once per
 * frame from the vertices added so far. Fewer than three vertices leave the Mesh empty.
 */
using UnityEngine;

public class ST_CustomPrimitiveMesh : MonoBehaviour
{
    public enum IndexMode
    {
        LIST,
        STRIP,
    }

    private Mesh mMesh;
    private MeshRenderer mRenderer;
    private MeshFilter mFilter;

    private bool mIsDirty;
    private int mVertexCountMax;
    private int mVertexCount;

    private Vector3[] mPositions;
    private Color[] mColors;
    private Vector2[] mTextureCoords;
    private int[] mIndices;

    private IndexMode mIndexMode;

    public void Initialize(int iVertexCountMax, IndexMode iMode)
    {
        if(iVertexCountMax < 3)
        {
            // Capacity stays 0 in this case, so every later AddVertex is dropped.
            return;
        }

        mVertexCountMax = iVertexCountMax;
        mVertexCount = 0;

        mPositions = new Vector3[mVertexCountMax];
        mColors = new Color[mVertexCountMax];
        mTextureCoords = new Vector2[mVertexCountMax];
        mIndexMode = iMode;

        if(mIndexMode == IndexMode.LIST)
        {
            mIndices = new int[mVertexCountMax];

            for(int i = 0; i < mVertexCountMax; ++i)
            {
                mIndices[i] = i;
            }
        }
        else if(mIndexMode == IndexMode.STRIP)
        {
            // Each vertex from the third onward closes one triangle with the two before it.
            mIndices = new int[(mVertexCountMax - 2) * 3];

            int indexCount = 0;

            for(int i = 2; i < iVertexCountMax; ++i)
            {
                // Odd triangles swap their first two indices to keep the winding consistent: i = 2
                // gives (0, 1, 2), i = 3 gives (2, 1, 3), and i = 4 gives (2, 3, 4).
                mIndices[indexCount] = i - (2 - i % 2);
                indexCount += 1;
                mIndices[indexCount] = i - (1 + i % 2);
                indexCount += 1;
                mIndices[indexCount] = i;
                indexCount += 1;
            }
        }
    }

    public void SetMaterial(Material iMaterial)
    {
        mRenderer.material = iMaterial;
    }

    public void Clear()
    {
        // An already empty buffer is not marked dirty, so no rebuild happens.
        if(mVertexCount == 0)
        {
            return;
        }

        mVertexCount = 0;

        mIsDirty = true;
    }

    public void AddVertex(Vector3 iPosition)
    {
        AddVertex(iPosition, Color.white);
    }

    /// <summary>
    /// This overload writes no texture coordinate, so the slot keeps whatever one it held before.
    /// </summary>
    public void AddVertex(Vector3 iPosition, Color iColor)
    {
        // Vertices beyond capacity are dropped without notice.
        if(mVertexCount >= mVertexCountMax)
        {
            return;
        }

        mPositions[mVertexCount] = iPosition;
        mColors[mVertexCount] = iColor;

        mVertexCount += 1;

        mIsDirty = true;
    }

    public void AddVertex(Vector3 iPosition, Vector2 iTextureCoord)
    {
        AddVertex(iPosition, Color.white, iTextureCoord);
    }

    public void AddVertex(Vector3 iPosition, Color iColor, Vector2 iTextureCoord)
    {
        if(mVertexCount >= mVertexCountMax)
        {
            return;
        }

        mPositions[mVertexCount] = iPosition;
        mColors[mVertexCount] = iColor;
        mTextureCoords[mVertexCount] = iTextureCoord;

        mVertexCount += 1;

        mIsDirty = true;
    }

    private void Awake()
    {
        mMesh = new Mesh();
        mRenderer = gameObject.AddComponent<MeshRenderer>();
        mFilter = gameObject.AddComponent<MeshFilter>();

        mIsDirty = false;
        mVertexCountMax = 0;
        mVertexCount = 0;
        mPositions = null;
        mTextureCoords= null;
        mIndices = null;
        mIndexMode = IndexMode.LIST;

        mFilter.mesh = mMesh;
    }

    private void OnDestroy()
    {
        // A Mesh made with new is not freed along with the GameObject, so it is destroyed here.
        Destroy(mMesh);
    }

    private void LateUpdate()
    {
        if(!mIsDirty)
        {
            return;
        }

        // Clearing first drops the old triangles, so a shorter vertex array never leaves indices
        // pointing past its end.
        mMesh.Clear();

        if(mVertexCount >= 3)
        {
            mMesh.vertices = CutArray<Vector3>(mPositions, mVertexCount);
            mMesh.colors = CutArray<Color>(mColors, mVertexCount);
            mMesh.uv = CutArray<Vector2>(mTextureCoords, mVertexCount);

            if(mIndexMode == IndexMode.LIST)
            {
                // In list mode, every three vertices added form one triangle.
                mMesh.triangles = CutArray<int>(mIndices, mVertexCount);
            }
            else if(mIndexMode == IndexMode.STRIP)
            {
                mMesh.triangles = CutArray<int>(mIndices, (mVertexCount - 2) * 3);
            }
        }

        mIsDirty = false;
    }

    /// <summary>
    /// Copies the first iCount entries into a new array, since the Mesh setters take whole arrays.
    /// </summary>
    private T_TYPE[] CutArray<T_TYPE>(T_TYPE[] iSource, int iCount)
    {
        T_TYPE[] result = new T_TYPE[iCount];

        System.Array.Copy(iSource, result, iCount);

        return result;
    }
}
