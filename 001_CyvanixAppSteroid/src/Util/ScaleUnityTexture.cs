/*
 * Scales a row-major Color32 pixel array with ScaleImage.ScaleLanczos so that its shorter side
 * equals a target length, then crops the centred square. Pixels pass through SColor, a float RGBA
 * struct in the 0–1 range, for the scaling and are converted back to bytes afterwards.
 */
namespace Cyvanix.AppSteroid.Util {
using UnityEngine;

public class ScaleUnityTexture {
	public static Color32[] ScaleAndSquareCropLnaczos(Color32[] _bytes, int _width, int _height, int _targetLength)
	{
		SColor[] _myColor = GetColors(_bytes);
		ScaleImage _scaleImage = new ScaleImage(_myColor, _width);
		if (_width > _height)
		{
			// Landscape case, traced: a 400x200 image with target 100 scales to 200x100. offsetX
			// is then 50, so columns 50–149 are kept.
			int _newWidth = (int)((float)_targetLength / (float)_height * _width);
			int _newHeight = _targetLength;
			_myColor = _scaleImage.ScaleLanczos(_newWidth, _newHeight);
			Color32[] _scaledBytes = GetColors(_myColor);
			Color32[] _squaredBytes = new Color32[_targetLength * _targetLength];
			int _offsetX = (int)(0.5f * (_newWidth - _targetLength));
			for (int i = 0; i < _targetLength; i++)
			{
				for (int j = 0; j < _targetLength; j++)
				{
					_squaredBytes[j + _targetLength * i] = _scaledBytes[_offsetX + j + _newWidth * i];
				}
			}
			return _squaredBytes;
		}
		else
		{
			// Portrait case, traced: a 200x400 image with target 100 scales to 100x200. offsetY is
			// then 50, so rows 50–149 are kept.
			int _newHeight = (int)((float)_targetLength / (float)_width * _height);
			int _newWidth = _targetLength;
			_myColor = _scaleImage.ScaleLanczos(_newWidth, _newHeight);
			Color32[] _scaledBytes = GetColors(_myColor);
			Color32[] _squaredBytes = new Color32[_targetLength * _targetLength];
			int _offsetY = (int)(0.5f * (_newHeight - _targetLength));
			for (int i = 0; i < _targetLength; i++)
			{
				for (int j = 0; j < _targetLength; j++)
				{
					_squaredBytes[j + _targetLength * i] = _scaledBytes[j + _newWidth * (i + _offsetY)];
				}
			}
			return _squaredBytes;
		}
	}

	public static Color32[] GetColors(SColor[] _colors)
	{
		Color32[] _bytes = new Color32[_colors.Length];
		for (int i = 0; i < _colors.Length; i++)
		{
			// The cast truncates, so 0.999 becomes 254 rather than 255.
			_bytes[i] = new Color32((byte)(_colors[i].r * 255f), (byte)(_colors[i].g * 255f), (byte)(_colors[i].b * 255f), (byte)(_colors[i].a * 255f));
		}
		return _bytes;
	}

	public static SColor[] GetColors(Color32[] _bytes)
	{
		SColor[] _colors = new SColor[_bytes.Length];
		for (int i = 0; i < _bytes.Length; i++)
		{
			_colors[i] = new SColor((float)_bytes[i].r/255f, (float)_bytes[i].g/255f, (float)_bytes[i].b/255f, (float)_bytes[i].a/255f);
		}
		return _colors;
	}
}

   public struct SColor
     {
         public float r;
         public float g;
         public float b;
         public float a;
         
         public SColor(float _r, float _g, float _b, float _a)
         {
             r = _r;
             g = _g;
             b = _b;
             a = _a;
         }
         
         public override bool Equals (object obj) 
         {
             if (obj is SColor)
             {
                 return (((SColor)obj).r == r) && (((SColor)obj).g == g) && (((SColor)obj).b == b) && (((SColor)obj).a == a);
             }
             // Objects that are not an SColor fall back to ValueType.Equals, which returns false
             // for a different type.
             return base.Equals (obj);
         }
 
         public override int GetHashCode ()
         {
             // Each channel is scaled to 0–255 and packed into one byte of the hash, with r in the
             // top byte, so colours that are equal hash the same.
             int _hashCode = (int)(a * 255f);
             _hashCode += (int)(g * 255f) << 8;
             _hashCode += (int)(b * 255f) << 16;
             _hashCode += (int)(r * 255f) << 24;
             return _hashCode;
         }
     }

}
