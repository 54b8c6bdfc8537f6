/*
 * Draws one player's card in Unity's immediate-mode GUI: a palette background, the profile icon
 * and the name cut down to fit, and on a tap it opens a profile frame. Init must run first, since
 * it parents the card to a frame, scales the layout rects, height and font, and reads the palette
 * coordinates. SetPlayer swaps the shown player and drops a profile frame built for a different
 * one. Each Draw call starts an icon load when needed, lays out and paints the card, and on a tap
 * slides the parent frame out and the profile frame in.
 */
using UnityEngine;
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Gui
{
	public class CyvanixGUIMatchPlayerCard : MonoBehaviour
	{
		/// <summary>
		/// Init multiplies this in place, so it holds the scaled height only after one Init call.
		/// </summary>
		public float cardHeight = 55;

		// elements
		bool userIconLoading = false;
		Texture palette;
		Rect texCoordsBackground;
		float sideMargin;

		public Rect userIconPosition;
		Texture2D userIcon;
		public Texture2D userIconDefault;
		public Texture2D userIconMask;

		public Rect userNamePosition;
		public GUIStyle guiStyleUserName;
		
		float scaleFactor;

		string userProfileUrl;
		GUIContent contentUserName = null;
		
		// Button
		public CyvanixGUIButton buttonCard;
		// prefab
		public GameObject prfbGUIFrameUserProfile;
		public GameObject prfbGUIFrameMyProfile;

		// interaction
		CyvanixGUIFrame nextFrameProfile;
		CyvanixGUIFrame parentFrameProfile;

		// image tween
		public float imageTweenTime = 0.5f;
		public iTween.EaseType imageTweenEasetype = iTween.EaseType.easeOutExpo;
		

		public Player Player { get; protected set; }

		public void Init(float scaleFactor, CyvanixGUIFrame parentFrame)
		{
			parentFrameProfile = parentFrame;
			base.transform.parent = parentFrame.transform;

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				guiStyleUserName.font = null;
				guiStyleUserName.fontStyle = FontStyle.Bold;
			}

			userIconPosition = CyvanixGUIUtility.RectScale(userIconPosition, scaleFactor);
			userNamePosition = CyvanixGUIUtility.RectScale(userNamePosition, scaleFactor);

			// The icon's scaled left offset doubles as the right margin for the name, so both
			// sides match; an x of 10 at scale 2 gives 20.
			sideMargin = userIconPosition.x;
			cardHeight *= scaleFactor;

			guiStyleUserName.fontSize = (int)((float)guiStyleUserName.fontSize * scaleFactor);
			
			palette = CyvanixGUIColorPalette.Palette;
			guiStyleUserName.normal.textColor = CyvanixGUIColorPalette.GetColor(CyvanixGUIColorPalette.CardUserName);
			
			texCoordsBackground = CyvanixGUIColorPalette.GetTextureCoods(CyvanixGUIColorPalette.CardBackground);
			
			// This localized text stays on the label until CalcLayout sees a player with a user.
			contentUserName = new GUIContent(CyvanixGUIText.Get("AutoMatch"));
		}


		public void SetPlayer(Player player)
		{
			// Only a different player throws away the cached profile frame; setting the same
			// player again keeps it.
			if (nextFrameProfile != null && player != this.Player)
			{
				Destroy(nextFrameProfile.gameObject);
				nextFrameProfile = null;
			}
			this.Player = player;
		}


		void CalcLayout(float width)
		{
			// For a width of 300, a name x of 80 and a margin of 20, the name gets 200 and is
			// truncated with "..." to fit.
			userNamePosition.width = width - userNamePosition.x - sideMargin;
			if (Player != null && Player.User != null)
			{
				contentUserName = new GUIContent(CyvanixGUIUtility.Truncate(Player.User.Name, guiStyleUserName, userNamePosition.width, "..."));
			}
		}
		
		
		public float GetHeight()
		{
			return cardHeight;
		}


		void LoadUserIcon()
		{
			// The flag keeps Draw from starting a second load until the callback clears it, and
			// the stored URL lets Draw notice later when the player's image URL has changed.
			userIconLoading = true;
			userProfileUrl = Player.User.ProfileImageUrl;
			CyvanixGUIManager.Instance.resourceManager.MaskedTextureFromCacheOrDownloadOrMemory(Player.User.ProfileImageUrl, userIconMask, true, (Texture2D texture) => {
				userIcon = texture;
				userIconLoading = false;
			});
		}


		bool userIconLoaded;
		bool clipImageLoaded;
		/// <summary>
		/// Uses GUI calls and Event.current, so it has to be called while Unity is processing GUI
		/// events.
		/// </summary>
		public void Draw(Rect position)
		{
			if (Player != null && Player.User != null)
			{
				// プロフィール画像
				if (!string.IsNullOrEmpty(Player.User.ProfileImageUrl) && userIcon == null && !userIconLoading)
				{
					LoadUserIcon();
				}
				else if (Player.User.ProfileImageUrl != userProfileUrl && !userIconLoading)
				{
					// 画像が変わっている
					CyvanixGUIManager.Instance.resourceManager.ReleaseTexture(userProfileUrl);
					LoadUserIcon();
				}
			}

			CalcLayout(position.width);
			GUI.BeginGroup(position);
			GUI.DrawTextureWithTexCoords(new Rect(0, 0, position.width, position.height), palette, texCoordsBackground);

			// The default icon stands in until a download has delivered a texture.
			Texture2D texture = (userIcon == null) ? userIconDefault : userIcon;
			GUI.DrawTexture(userIconPosition, texture, ScaleMode.ScaleToFit);
			
			GUI.Label(userNamePosition, contentUserName, guiStyleUserName);

			GUI.EndGroup();

			if (buttonCard.IsTap(Event.current, position) && Player != null && Player.User != null)
			{
				// The profile frame is built on the first tap and reused until another player is
				// set; parenting it to this card ties it to the card's lifetime.
				if (nextFrameProfile == null)
				{
					// プロフィール画面のprefabを生成し、さらにUserをセットする
					if (Player.User.Id == FAS.CurrentUser.Id)
					{
						// 自身
						nextFrameProfile = ((GameObject)Instantiate(prfbGUIFrameMyProfile)).GetComponent<CyvanixGUIFrame>();
					}
					else
					{
						// 他人
						nextFrameProfile = ((GameObject)Instantiate(prfbGUIFrameUserProfile)).GetComponent<CyvanixGUIFrame>();
						nextFrameProfile.gameObject.GetComponent<CyvanixGUIUserProfile>().SetUser(Player.User);
					}
					nextFrameProfile.Init(null, CyvanixGUIManager.postFix, CyvanixGUIManager.scaleFactor, FASGui.GuiDepthBase);
					nextFrameProfile.transform.parent = this.transform;
				}
				
				nextFrameProfile.SetDraw(true);
				
				// 帰りのリンクを貼る
				nextFrameProfile.PostFrame = parentFrameProfile;
				
				// Frame切り替わりアニメーションを動作させるとともに、下段画面のupdateを止める
				parentFrameProfile.Tween(Vector2.zero, new Vector2(-Screen.width, 0), () => {
					parentFrameProfile.SetDraw(false);
				});
				// The profile frame enters from the right edge while the parent leaves to the
				// left, so the two move in step.
				nextFrameProfile.Tween(new Vector2(Screen.width, 0), Vector2.zero, () => {
				});
			}
		}
		
		
		void OnDestroy()
		{
			// The release happens only when an icon was obtained, and it uses the player's current
			// image URL.
			if (Player != null && Player.User != null && userIcon != null)
			{
				CyvanixGUIManager.Instance.resourceManager.ReleaseTexture(Player.User.ProfileImageUrl);
			}
		}

	}
}
