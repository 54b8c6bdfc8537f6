/*
 * Pushes a color, or one of its channels, onto every UIButton, SpriteText, TextMesh and
 * BRIMEVO_ColorReflector on this object and all its descendants, inactive ones included. The
 * whole-color and RGB setters share one value across targets, while the channel setters read each
 * target's current color, change one component and write it back. BRIMEVO_ColorUpdate drives these
 * methods every frame, and BRIMEVO_Menu uses SetAlpha for its fade, so a menu that fades needs
 * this component beside it.
 */
using UnityEngine;

[AddComponentMenu("ST Framework (EZ)/Utitlities/Color")]
public class BRIMEVO_Color : MonoBehaviour
{
	/// <summary>
	/// Overwrites all four channels, alpha included, so a faded element becomes fully opaque again
	/// if iColor.a is 1.
	/// </summary>
	public void SetColor(Color iColor)
	{
		foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
		{
			button.SetColor(iColor);
		}
		foreach (SpriteText sprite in GetComponentsInChildren<SpriteText>(true))
		{
			sprite.SetColor(iColor);
		}
		foreach (TextMesh mesh in GetComponentsInChildren<TextMesh>(true))
		{
			mesh.color = iColor;
		}
		// Reflectors tint their renderer's material rather than a UI widget, so 3D meshes under
		// the same root follow the UI color.
		foreach (BRIMEVO_ColorReflector reflector in GetComponentsInChildren<BRIMEVO_ColorReflector>(true))
		{
			reflector.SetColor(iColor);
		}
	}

	/// <summary>
	/// Applies red, green and blue from iColor but keeps each target's own alpha: with iColor
	/// (1,0,0,1) and a button at alpha 0.4, the button ends as (1,0,0,0.4).
	/// </summary>
	public void SetRGB(Color iColor)
	{
		// One copy is reused for all targets; its alpha is overwritten from the current target
		// before each write, so no target inherits another's alpha.
		Color color = iColor;
		foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
		{
			color.a = button.color.a;
			button.SetColor(color);
		}
		foreach (SpriteText sprite in GetComponentsInChildren<SpriteText>(true))
		{
			color.a = sprite.color.a;
			sprite.SetColor(color);
		}
		foreach (TextMesh mesh in GetComponentsInChildren<TextMesh>(true))
		{
			color.a = mesh.color.a;
			mesh.color = color;
		}
		foreach (BRIMEVO_ColorReflector reflector in GetComponentsInChildren<BRIMEVO_ColorReflector>(true))
		{
			color.a = reflector.GetColor().a;
			reflector.SetColor(color);
		}
	}

	/// <summary>
	/// Each target's current color is read first so only alpha changes and its tint is kept.
	/// </summary>
	public void SetAlpha(float iAlpha)
	{
		foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
		{
			Color color = button.color;
			color.a = iAlpha;
			button.SetColor(color);
		}
		foreach (SpriteText sprite in GetComponentsInChildren<SpriteText>(true))
		{
			Color color = sprite.color;
			color.a = iAlpha;
			sprite.SetColor(color);
		}
		foreach (TextMesh mesh in GetComponentsInChildren<TextMesh>(true))
		{
			Color color = mesh.color;
			color.a = iAlpha;
			mesh.color = color;
		}
		foreach (BRIMEVO_ColorReflector reflector in GetComponentsInChildren<BRIMEVO_ColorReflector>(true))
		{
			Color color = reflector.GetColor();
			color.a = iAlpha;
			reflector.SetColor(color);
		}
	}

	/// <summary>
	/// Same read-modify-write as SetAlpha, applied to the red channel only.
	/// </summary>
	public void SetRed(float iRed)
	{
		foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
		{
			Color color = button.color;
			color.r = iRed;
			button.SetColor(color);
		}
		foreach (SpriteText sprite in GetComponentsInChildren<SpriteText>(true))
		{
			Color color = sprite.color;
			color.r = iRed;
			sprite.SetColor(color);
		}
		foreach (TextMesh mesh in GetComponentsInChildren<TextMesh>(true))
		{
			Color color = mesh.color;
			color.r = iRed;
			mesh.color = color;
		}
		foreach (BRIMEVO_ColorReflector reflector in GetComponentsInChildren<BRIMEVO_ColorReflector>(true))
		{
			Color color = reflector.GetColor();
			color.r = iRed;
			reflector.SetColor(color);
		}
	}

	/// <summary>
	/// Changes only the green channel of each target, keeping the other three as they are.
	/// </summary>
	public void SetGreen(float iGreen)
	{
		foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
		{
			Color color = button.color;
			color.g = iGreen;
			button.SetColor(color);
		}
		foreach (SpriteText sprite in GetComponentsInChildren<SpriteText>(true))
		{
			Color color = sprite.color;
			color.g = iGreen;
			sprite.SetColor(color);
		}
		foreach (TextMesh mesh in GetComponentsInChildren<TextMesh>(true))
		{
			Color color = mesh.color;
			color.g = iGreen;
			mesh.color = color;
		}
		foreach (BRIMEVO_ColorReflector reflector in GetComponentsInChildren<BRIMEVO_ColorReflector>(true))
		{
			Color color = reflector.GetColor();
			color.g = iGreen;
			reflector.SetColor(color);
		}
	}

	/// <summary>
	/// Changes only the blue channel of each target, keeping the other three as they are.
	/// </summary>
	public void SetBlue(float iBlue)
	{
		foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
		{
			Color color = button.color;
			color.b = iBlue;
			button.SetColor(color);
		}
		foreach (SpriteText sprite in GetComponentsInChildren<SpriteText>(true))
		{
			Color color = sprite.color;
			color.b = iBlue;
			sprite.SetColor(color);
		}
		foreach (TextMesh mesh in GetComponentsInChildren<TextMesh>(true))
		{
			Color color = mesh.color;
			color.b = iBlue;
			mesh.color = color;
		}
		foreach (BRIMEVO_ColorReflector reflector in GetComponentsInChildren<BRIMEVO_ColorReflector>(true))
		{
			Color color = reflector.GetColor();
			color.b = iBlue;
			reflector.SetColor(color);
		}
	}
}
