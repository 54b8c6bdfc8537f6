/*
 * Applies per-slot UV offset and tiling to a material whose texture property names are listed in
 * TextureNames. Awake creates the class-wide name-to-material dictionary. Start picks a Material
 * by name from it, registering the first one seen, and installs it as the renderer's shared
 * material. Update then writes one offset and tiling pair per listed property each frame. Unlike
 * TextureUV there is no per-object mode, so instances resolving to the same material name drive
 * one shared Material.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 同時に三種類の texture を指定するテクスチャー用シェーダー
/// </summary>
public class TextureUV2 : MonoBehaviour
{
    /// <summary>
    /// Property names on the material to drive; the position in this array selects which
    /// Tiling/Offset pair is applied, and entries past the third all reuse the third pair.
    /// </summary>
    public string[] TextureNames;
    public Material SharedMaterial;

    public Vector2 Tiling_FirstTex = Vector2.one;
	public Vector2 Offset_FirstTex = Vector2.zero;

    public Vector2 Tiling_SecondTex = Vector2.one;
	public Vector2 Offset_SecondTex = Vector2.zero;

    public Vector2 Tiling_ThirdTex = Vector2.one;
	public Vector2 Offset_ThirdTex = Vector2.zero;
	
    //private
	private int mTextureWidth;
	private int mTextureHeight;
	private Material mMaterial;

    /// <summary>
    /// Separate from TextureUV's dictionary, so it is shared only among TextureUV2 instances.
    /// </summary>
    private static Dictionary<string, Material> sMaterials;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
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
            // With no SharedMaterial assigned, the renderer's own material is used and written
            // back to SharedMaterial, so the inspector field shows the material actually driven.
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

        // Swapping the per-renderer material for the cached one makes every renderer resolved to
        // this name show the values Update writes.
        renderer.material = null;
        renderer.sharedMaterial = mMaterial;

        // The chosen material must have a main texture, because its width and height are read
        // here.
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

        // オフセットの単位の変換
		Vector2 Offset_pixel1 = new Vector2(Offset_FirstTex.x  * mTextureWidth / mTextureWidth, Offset_FirstTex.y  * mTextureHeight / mTextureHeight);
		Vector2 Tiling_pixel1 = new Vector2(Tiling_FirstTex.x  * mTextureWidth / mTextureWidth, Tiling_FirstTex.y  * mTextureHeight / mTextureHeight);

        // オフセットの単位の変換
		Vector2 Offset_pixel2 = new Vector2(Offset_SecondTex.x * mTextureWidth / mTextureWidth, Offset_SecondTex.y * mTextureHeight / mTextureHeight);
		Vector2 Tiling_pixel2 = new Vector2(Tiling_SecondTex.x * mTextureWidth / mTextureWidth, Tiling_SecondTex.y * mTextureHeight / mTextureHeight);

        // オフセットの単位の変換
		Vector2 Offset_pixel3 = new Vector2(Offset_ThirdTex.x  * mTextureWidth / mTextureWidth, Offset_ThirdTex.y  * mTextureHeight / mTextureHeight);
		Vector2 Tiling_pixel3 = new Vector2(Tiling_ThirdTex.x  * mTextureWidth / mTextureWidth, Tiling_ThirdTex.y  * mTextureHeight / mTextureHeight);

        int i = 0;
        // For example, with five names, index 0 gets the first pair, index 1 the second, and
        // indices 2, 3 and 4 all get the third; an empty array sets nothing.
        for (; i < TextureNames.Length; i++)
        {
            Vector2 offset = Vector2.zero;
            Vector2 tiling = Vector2.zero;
            if (i == 0)
            {
                offset = Offset_pixel1;
                tiling = Tiling_pixel1;
            }
            else if (i == 1)
            {
                offset = Offset_pixel2;
                tiling = Tiling_pixel2;
            }
            else if (i == 2)
            {
                offset = Offset_pixel3;
                tiling = Tiling_pixel3;
            }
            else
            {
                offset = Offset_pixel3;
                tiling = Tiling_pixel3;
            }

            string key = TextureNames[i];
            mMaterial.SetTextureOffset(key, offset);
		    mMaterial.SetTextureScale(key , tiling);
        }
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
