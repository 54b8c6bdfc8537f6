// Stands in for Unity's engine type UnityEngine.Texture2D: an image (plain: nothing is drawn or decoded).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Keeps its size, its pixels as set, and the image file it was loaded from; an image file is
	/// kept as it is, not decoded, and is what EncodeToPNG answers (an empty file when none was
	/// loaded).
	/// </summary>
	public class Texture2D : Texture
	{
		private readonly int mWidth;
		private readonly int mHeight;
		private readonly bool mIsMipChain;
		private Color32[] mPixels;
		private byte[] mImage = new byte[0];

		public Texture2D(int iWidth, int iHeight) : this(iWidth, iHeight, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int iWidth, int iHeight, TextureFormat iFormat, bool iIsMipChain)
		{
			mWidth = iWidth;
			mHeight = iHeight;
			mIsMipChain = iIsMipChain;
			mPixels = new Color32[Math.Max(iWidth * iHeight, 0)];
		}

		public override int width { get { return mWidth; } }
		public override int height { get { return mHeight; } }

		//! @brief 1, or with a mip chain one level per halving of the longer side down to 1.
		public int mipmapCount
		{
			get
			{
				int aCount = 1;
				for (int aSize = Math.Max(mWidth, mHeight); mIsMipChain && aSize > 1; aSize /= 2)
				{
					++aCount;
				}
				return aCount;
			}
		}

		public void SetPixel(int iX, int iY, Color iColor)
		{
			if (iX >= 0 && iY >= 0 && iX < mWidth && iY < mHeight)
			{
				mPixels[iY * mWidth + iX] = new Color32((byte) (Mathf.Clamp01(iColor.r) * 255F), (byte) (Mathf.Clamp01(iColor.g) * 255F),
					(byte) (Mathf.Clamp01(iColor.b) * 255F), (byte) (Mathf.Clamp01(iColor.a) * 255F));
			}
		}

		public Color32[] GetPixels32()
		{
			return (Color32[]) mPixels.Clone();
		}

		public void SetPixels32(Color32[] iPixels)
		{
			Array.Copy(iPixels, mPixels, Math.Min(iPixels.Length, mPixels.Length));
		}

		//! @brief Nothing is uploaded: there is no graphics device.
		public void Apply()
		{
		}

		public bool LoadImage(byte[] iData)
		{
			mImage = iData ?? new byte[0];
			return mImage.Length > 0;
		}

		public byte[] EncodeToPNG()
		{
			return mImage;
		}
	}
}
