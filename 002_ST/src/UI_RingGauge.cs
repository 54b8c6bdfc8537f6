/*
 * Draws a ring gauge as a generated circle mesh, with an optional background ring, and fills it by
 * rewriting vertex UVs rather than rebuilding geometry. Awake creates the meshes. Start then
 * copies the UV rectangle from a UIButton on the same object and removes that button along with
 * the object's own renderer, filter and collider. Start also sets the gauge to 0, and SetValue
 * moves the fill edge across the texture region after that.
 */
using UnityEngine;

public class UI_RingGauge : MonoBehaviour
{
	public Material GaugeMaterial;
	public ST_CustomMesh.CircleParameter GaugeCircle;
	public bool IsBackground;
	public Material BackgroundMaterial;
	public ST_CustomMesh.CircleParameter BackgroundCircle;

	public Color VertexColor = Color.gray;
	private ST_CustomMesh mGaugeMesh;
	private ST_CustomMesh mBackgroundMesh;
	/// <summary>
	/// Texture sub-rectangle that the gauge's 0 to 1 UVs are mapped into; it is the full texture
	/// until Start copies the button's UVs.
	/// </summary>
	private Rect mUV;


	public void SetUV( Rect iUV )
	{
		this.mUV = iUV;
	}

	public void SetValue( float iValue )
	{
		UpdateUV( iValue );
	}


	private void Awake()
	{
		this.mGaugeMesh = null;
		this.mBackgroundMesh = null;
		this.mUV.x = 0f;
		this.mUV.width = 1f;
		this.mUV.y = 0f;
		this.mUV.height = 1f;

		this.mGaugeMesh = ST_CustomMesh.CreateCustomMesh( this.gameObject );
		this.mGaugeMesh.name = "Value";
		this.mGaugeMesh.Type = ST_CustomMesh.MeshType.CIRCLE;
		this.mGaugeMesh.Material = this.GaugeMaterial;
		this.mGaugeMesh.Circle = this.GaugeCircle;
		this.mGaugeMesh.Create();

		if( this.IsBackground == true )
		{
			// Offsets the value ring one unit along negative z from the background ring so the two
			// do not share a depth.
			this.mGaugeMesh.transform.localPosition = Vector3.back;

			this.mBackgroundMesh = ST_CustomMesh.CreateCustomMesh( this.gameObject );
			this.mBackgroundMesh.name = "Background";
			this.mBackgroundMesh.Type = ST_CustomMesh.MeshType.CIRCLE;
			this.mBackgroundMesh.Material = this.BackgroundMaterial;
			this.mBackgroundMesh.Circle = this.BackgroundCircle;
			this.mBackgroundMesh.Create();
		}
	}

	private void Start()
	{
		UIButton button = this.GetComponent< UIButton >();
		Rect button_uv = button.GetUVs();
		// The button is read only for its UVs and then removed; Start relies on Awake having
		// already created the meshes.
		Destroy( button );

		this.SetUV( button_uv );
		this.SetValue( 0f );

		Destroy( this.GetComponent< MeshRenderer >() );
		Destroy( this.GetComponent< MeshFilter >() );
		Destroy( this.GetComponent< BoxCollider >() );
		
		// Only the first child custom mesh found has its shadows turned off.
		ST_CustomMesh child = this.GetComponentInChildren< ST_CustomMesh >();
		MeshRenderer renderer = child.GetComponent< MeshRenderer >();
		renderer.castShadows = false;
		renderer.receiveShadows = false;

		button = null;
	}


	private void UpdateUV( float iValue )
	{
		ST_CustomMesh.Vertex[] vertices = this.mGaugeMesh.GetVertices();

		int divideCount = this.mGaugeMesh.Circle.DivideCount;
		float divider = divideCount;
		// Vertices come in pairs, with even indices at v 0 and odd at v 1, and pair k gets u =
		// limit - 0.5 * k / DivideCount. With DivideCount 10 and value 0.5, limit is 0.75, so pair
		// 0 samples 0.75 and pair 10 samples 0.25.
		float limit = 0.5f + 0.5f * iValue;
		for( int j = 0; j < vertices.Length; j ++ )
		{
			vertices[ j ].UV = ( j % 2 ) == 0 ? Vector2.zero : Vector2.up;
			vertices[ j ].UV.x = limit - 0.5f * ( j / 2 / divider );
		
			// Then u and v are remapped into mUV, so with x 0.25 and width 0.5 a u of 0.75 becomes
			// 0.625.
			vertices[ j ].UV.x = this.mUV.x + this.mUV.width  * vertices[ j ].UV.x;
		   	vertices[ j ].UV.y = this.mUV.y + this.mUV.height * vertices[ j ].UV.y;

			vertices[ j ].Color = this.VertexColor;
		}

		this.mGaugeMesh.UpdateMesh();
	}
}
