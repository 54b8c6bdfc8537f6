/*
 * Builds a rectangular quad mesh centered on the object, sized and colored from the public Width,
 * Height and Color fields, and fits the BoxCollider to it, in edit mode as well as in play. Awake
 * creates the mesh. Each frame, Update compares the public fields with cached copies, rewrites
 * vertices and colors on any change, and resizes the collider only when the size changed. The mesh
 * is hidden, not saved, and destroyed in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
[AddComponentMenu("ST Framework/Rendering/Sprite Mesh")]
public class ST_SpriteMesh : MonoBehaviour
{
	public bool IsUV;
	public int Width;
	public int Height;
	public Color Color = Color.white;
	
	private	Mesh mMesh;
	private	BoxCollider mCollider;
	/// <summary>
	/// Last applied values, copied in UpdateMesh so that Update can detect edits to the public
	/// fields.
	/// </summary>
	private	int mWidth;
	private	int mHeight;
	private	Color mColor;
	
	//----------------------------------------------------------------
	public Mesh GetMesh()
	{
		if (mMesh == null)
		{
			CreateMesh();
		}
		return mMesh;
	}
	
	//----------------------------------------------------------------
	private void Awake()
	{
		mMesh	= null;
		mCollider	= GetComponent<BoxCollider>();
		mWidth		= 0;
		mHeight		= 0;
		mColor		= Color.white;
		
		// mCollider must be set before this call, because CreateMesh ends with UpdateCollider.
		CreateMesh();
	}
	
	private void Update()
	{
		bool aSizeChanged	= (Width != mWidth || Height != mHeight);
		bool aColorChanged	= (Color != mColor);
		
		if (aSizeChanged || aColorChanged)
		{
			UpdateMesh();
		}
		
		if (aSizeChanged)
		{
			UpdateCollider();
		}
	}
	
	//----------------------------------------------------------------
	private void OnDestroy()
	{
		if (mMesh != null)
		{
			DestroyImmediate(mMesh);
			mMesh	= null;
		}
	}
	
	//----------------------------------------------------------------
	private void CreateMesh()
	{
		if (mMesh != null)
		{
			DestroyImmediate(mMesh);
			mMesh	= null;
		}
		
		mMesh	= new Mesh();
		mMesh.hideFlags	= HideFlags.HideAndDontSave;
		
		//--------------------------------
		Vector3[]	aVertices	= new Vector3[4];
		Color[]		aColors		= new Color[4];
		
		int[] aPolygon = new int[6];
		
		// Two triangles over corners 0 top-left, 1 top-right, 2 bottom-left and 3 bottom-right:
		// (0,1,2) and (2,1,3).
		aPolygon[0] = 0;
		aPolygon[1] = 1;
		aPolygon[2] = 2;
		aPolygon[3] = 2;
		aPolygon[4] = 1;
		aPolygon[5] = 3;
		
		mMesh.vertices	= aVertices;
		mMesh.colors	= aColors;
		mMesh.triangles	= aPolygon;
		
		//--------------------------------
		if (IsUV)
		{
			// UVs are assigned only when the mesh is built, so changing IsUV later has no effect
			// until the mesh is created again.
			Vector2[]	aUV = new Vector2[4];
			
			aUV[0] = new Vector2(0, 1);
			aUV[1] = new Vector2(1, 1);
			aUV[2] = new Vector2(0, 0);
			aUV[3] = new Vector2(1, 0);
			
			mMesh.uv	= aUV;
		}
		
		UpdateMesh();
		UpdateCollider();
		
		MeshFilter aMeshFilter	= GetComponent<MeshFilter>();
		aMeshFilter.mesh	= mMesh;
	}
	
	//----------------------------------------------------------------
	private void UpdateMesh()
	{
		mWidth	= Width;
		mHeight	= Height;
		mColor	= Color;
		
		// These are half extents: Width 100 and Height 50 put the corners at x ±50 and y ±25.
		float aX = mWidth / 2F;
		float aY = mHeight / 2F;
		
		Vector3[]	aVertices	= mMesh.vertices;
		Color[]		aColors		= mMesh.colors;
		
		aVertices[0] = new Vector3(-aX, aY, 0);
		aVertices[1] = new Vector3(aX, aY, 0);
		aVertices[2] = new Vector3(-aX, -aY, 0);
		aVertices[3] = new Vector3(aX, -aY, 0);
		
		for (int i = 0; i < aColors.Length; ++i)
		{
			aColors[i] = mColor;
		}
		
		mMesh.vertices	= aVertices;
		mMesh.colors	= aColors;
		// The bounds have zero depth, and UpdateCollider copies them, so the collider box is flat
		// on z.
		mMesh.bounds	= new Bounds(Vector3.zero, new Vector3(mWidth, mHeight, 0));
	}
	
	private void UpdateCollider()
	{
		Bounds aBounds	= mMesh.bounds;
		
		mCollider.center	= aBounds.center;
		mCollider.size		= aBounds.size;
	}
}
