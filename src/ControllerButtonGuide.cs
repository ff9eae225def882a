/*
 * Shows a platform-specific controller button sprite on an Image, loaded from Resources under
 * ButtonGuides/<platform>/ButtonGuide<guide name>. On enable it asks FlipperManager whether a
 * controller is active, then shows or hides the image and reapplies the current guide; the None
 * guide always hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	public class ControllerButtonGuide : MonoBehaviour
	{
		public enum ButtonGuide
		{
			Select,
			Cancel,
			
			Grab,
			AltGrab,
			
			Zoom,
			
			Next,
			Previous,
			CycleRight,
			
			PanStick,
			
			ZoomIn,
			ZoomOut,
			
			None,
			
			Count
		};
		
		/// <summary>
		/// Static, so it is shared by every guide and affects only sprites loaded after it changes.
		/// </summary>
		public static string ButtonGuidesPlatform = DEFAULT_BUTTON_GUIDES_PLATFORM;
		
		public Image buttonGuideImage;
		
		public const string BUTTON_GUIDES_PLATFORM_PLAYSTATION = "playstation";
		public const string BUTTON_GUIDES_PLATFORM_XBOX = "xbox";
		
		public const string DEFAULT_BUTTON_GUIDES_PLATFORM = BUTTON_GUIDES_PLATFORM_XBOX;
		
		public ButtonGuide CurrentGuide = ButtonGuide.None;
		
		public void Start()
		{
			if(CurrentGuide == ButtonGuide.None)
			{
				SetGuideEnabled(false);
			}
		}
		
		public virtual void SetUsingController(bool usingController)
		{
			SetGuideEnabled(usingController, CurrentGuide);
		}
		
		public void SetGuide(ButtonGuide guide)
		{
			if(guide == ButtonGuide.None)
			{
				SetGuideEnabled(false);
			}
			else
			{
				if(null != buttonGuideImage)
				{
					// overrideSprite changes what the image displays while leaving its assigned
					// sprite as it is.
					buttonGuideImage.overrideSprite = GetButtonGuideTexture(guide);
				}
				else
				{
					TDebug.LogError(gameObject.name + " has no button guide image set!");
				}
			}
			
			CurrentGuide = guide;
		}
		
		public void SetGuideEnabled(bool enabled)
		{
			if(null == buttonGuideImage)
			{
				TDebug.LogError(gameObject.name + " has no button guide image set!");
				return;
			}
			
			buttonGuideImage.enabled = enabled;
		}
		
		public void SetGuideEnabled(bool enabled, ButtonGuide guide)
		{
			SetGuideEnabled(enabled);
			// Runs after enabling, so a None guide hides the image even when enabled is true.
			SetGuide(guide);
		}

		public void OnEnable()
		{
			SetUsingController(FlipperManager.Instance.ControllerActive);
		}
		
		public void OnDisable()
		{
		}

		private Sprite GetButtonGuideTexture(ButtonGuide guide)
		{
			return Resources.Load<Sprite>(string.Format("ButtonGuides/{0}/ButtonGuide{1}", ButtonGuidesPlatform, guide.ToString()));
		}
	}
}
