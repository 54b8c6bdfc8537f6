/*
 * Drives a material's UV offset and tiling every frame from inspector values. Awake makes sure the
 * class-wide name-to-material dictionary exists. Start resolves which material to drive and reads
 * its main texture size. Update then writes the four Vector2 fields into the material's texture
 * slots. With IsShared set, instances that resolve a material with the same name all write to one
 * Material object, which is also installed as the renderer's shared material.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureUV : MonoBehaviour {

    /// <summary>
    /// When true, Start routes through the static dictionary so objects using the same material
    /// name share one Material; when false, the renderer's own per-object material is driven.
    /// </summary>
    public bool IsShared;
    public Material SharedMaterial;

    public Vector2	Tiling			= Vector2.one;
	public Vector2	Offset			= Vector2.zero;
	public Vector2	Tiling_SubTex	= Vector2.one;	//オーバーレイテクスチャ：拡大率
	public Vector2	Offset_SubTex	= Vector2.zero;	//オーバーレイテクスチャ：オフセット
	
    //private
	private int		mTextureWidth;
	private int		mTextureHeight;
	private Material mMaterial;

    /// <summary>
    /// Static, so every TextureUV in the process sees the same map; the first instance to register
    /// a name decides which Material later instances get for that name.
    /// </summary>
    private static Dictionary<string, Material> sMaterials;

	//===================================================================================
	//Message
	//===================================================================================
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
        if (IsShared)
        {
            // NOTE
            // このスクリプトが指定したマテリアルと
            // スクリプト付きのゲームオブジェクトが持っているマテリアルは
            // きっと同じマテリアルである。
            // ゲームオブジェクトがマテリアルに触れると
            // マテリアルのインスタンスが書き変わってしまう。
            // なので、
            // ゲームオブジェクトのマテリアルは使わない。
            // マテリアルの参照をプレハブなどから入手する。

            if (SharedMaterial != null)
            {
                if (sMaterials.ContainsKey(SharedMaterial.name))
                {
                    mMaterial = sMaterials[SharedMaterial.name];
                }
                else
                {
                    mMaterial = SharedMaterial;
                    sMaterials.Add(SharedMaterial.name, mMaterial);
                }
            }
            else
            {
                // Reading renderer.material makes Unity return a per-renderer copy, so the key is
                // that copy's name; the copy is stored and then installed as the shared material
                // below.
                if (sMaterials.ContainsKey(renderer.material.name))
                {
                    mMaterial = sMaterials[renderer.material.name];
                    SharedMaterial = mMaterial;
                }
                else
                {
                    mMaterial = renderer.material;
                    sMaterials.Add(renderer.material.name, mMaterial);
                    SharedMaterial = mMaterial;
                }
            }

            // Clearing the per-renderer material and assigning sharedMaterial makes the renderer
            // draw the cached Material, so Update's writes reach every renderer sharing it.
            renderer.material = null;
            renderer.sharedMaterial = mMaterial;
        }
        else
        {
            mMaterial = renderer.material;
        }

        // The chosen material needs a main texture here, because its size is read once and used in
        // Update's conversions.
        Texture texture = mMaterial.mainTexture;
        mTextureWidth  = texture.width;
        mTextureHeight = texture.height;
    }
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
    {
        if (mMaterial == null) { return; }

		//オフセットの単位の変換
		Vector2 Offset_pixel = new Vector2(Offset.x * mTextureWidth / mTextureWidth, Offset.y	* mTextureHeight / mTextureHeight);
		Vector2 Tiling_pixel = new Vector2(Tiling.x * mTextureWidth / mTextureWidth, Tiling.y	* mTextureHeight / mTextureHeight);

		//オフセットの単位の変換(オーバーレイ用)
		Vector2 Offset_pixel_SubTex = new Vector2(Offset_SubTex.x	* mTextureWidth / mTextureWidth, Offset_SubTex.y	* mTextureHeight / mTextureHeight);
		Vector2 Tiling_pixel_SubTex = new Vector2(Tiling_SubTex.x	* mTextureWidth / mTextureWidth, Tiling_SubTex.y	* mTextureHeight / mTextureHeight);

        //指定したマテリアルにテクスチャを貼る
		mMaterial.SetTextureOffset("_MainTex"	,	Offset_pixel);
		mMaterial.SetTextureScale ("_MainTex"	,	Tiling_pixel);
		
		// Both bump maps take the main texture's offset and tiling so they stay aligned with it;
		// only _SubTex uses its own pair.
		mMaterial.SetTextureOffset("_BumpMap1"	,	Offset_pixel);
		mMaterial.SetTextureScale ("_BumpMap1"	,	Tiling_pixel);

		mMaterial.SetTextureOffset("_BumpMap2"	,	Offset_pixel);
		mMaterial.SetTextureScale ("_BumpMap2"	,	Tiling_pixel);

		mMaterial.SetTextureOffset("_SubTex"	,	Offset_pixel_SubTex);
		mMaterial.SetTextureScale ("_SubTex"	,	Tiling_pixel_SubTex);
	}


    private void Awake()
    {
        if (sMaterials == null)
        {
            sMaterials = new Dictionary<string, Material>();
        }
        mMaterial = null;
    }
}
