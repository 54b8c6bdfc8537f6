using System;

namespace Cyvanix.AppSteroid.Util {
/// <summary>
/// Resamples a row-major image with a Lanczos filter of three lobes, first along the rows and then
/// along the columns. When shrinking, the filter widens by the ratio so that every source pixel
/// counts. Channels are clamped to 0..1, since the filter's negative lobes can overshoot.
/// </summary>
public class ScaleImage {
	private static readonly int Lobes = 3;

	private SColor[] pixels;
	private int width;
	private int height;

	/// <summary>
	/// The height is pixels.Length / width.
	/// </summary>
	public ScaleImage(SColor[] pixels, int width) {
		this.pixels = pixels;
		this.width = width;
		this.height = pixels.Length / width;
	}

	/// <summary>
	/// Returns newWidth * newHeight pixels, row-major.
	/// </summary>
	public SColor[] ScaleLanczos(int newWidth, int newHeight) {
		// Rows first: height rows of width pixels become height rows of newWidth pixels.
		SColor[] rows = Resample(pixels, width, height, newWidth, 1, width, 1, newWidth);
		// Then columns: newWidth columns of height pixels become columns of newHeight pixels.
		SColor[] scaled = Resample(rows, height, newWidth, newHeight, newWidth, 1, newWidth, 1);

		for (int i = 0; i < scaled.Length; i++) {
			scaled[i] = new SColor(Clamp(scaled[i].r), Clamp(scaled[i].g), Clamp(scaled[i].b), Clamp(scaled[i].a));
		}
		return scaled;
	}

	/// <summary>
	/// Resamples lineCount lines of length samples each to newLength samples. A sample i of line l
	/// lies at l * lineStride + i * sampleStride in the source, and at l * newLineStride + i *
	/// newSampleStride in the result.
	/// </summary>
	private static SColor[] Resample(SColor[] source, int length, int lineCount, int newLength,
		int sampleStride, int lineStride, int newSampleStride, int newLineStride) {
		SColor[] result = new SColor[newLength * lineCount];
		double ratio = (double)length / newLength;
		double support = Math.Max(ratio, 1.0);

		for (int n = 0; n < newLength; n++) {
			double center = (n + 0.5) * ratio - 0.5;
			int first = (int)Math.Ceiling(center - Lobes * support);
			int last = (int)Math.Floor(center + Lobes * support);

			for (int line = 0; line < lineCount; line++) {
				double r = 0, g = 0, b = 0, a = 0, weightSum = 0;
				for (int i = first; i <= last; i++) {
					double weight = Lanczos((i - center) / support);
					if (weight == 0) {
						continue;
					}
					SColor c = source[line * lineStride + Math.Min(Math.Max(i, 0), length - 1) * sampleStride];
					r += c.r * weight;
					g += c.g * weight;
					b += c.b * weight;
					a += c.a * weight;
					weightSum += weight;
				}
				result[line * newLineStride + n * newSampleStride] = new SColor((float)(r / weightSum), (float)(g / weightSum), (float)(b / weightSum), (float)(a / weightSum));
			}
		}
		return result;
	}

	private static double Lanczos(double x) {
		if (x == 0) {
			return 1;
		}
		if (Math.Abs(x) >= Lobes) {
			return 0;
		}
		double px = Math.PI * x;
		return Lobes * Math.Sin(px) * Math.Sin(px / Lobes) / (px * px);
	}

	private static float Clamp(float value) {
		return value < 0f ? 0f : (value > 1f ? 1f : value);
	}
}
}
