/*
 * Adds to the menu button's select handling. In controller mode, the character customisation
 * screen, cached in Awake from UI.Instance, scrolls to the selected button after the base effects
 * run.
 */
using Rewired.Integration.UnityUI;
using UnityEngine.EventSystems;

namespace Briteto
{
    public class MenuButtonHandlerCustomisationScreen : MenuButtonHandler
    {
        ScreenCharacterCustomisation screenCharacterCustomisation;

        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();

            screenCharacterCustomisation = UI.Instance.ScreenCharacterCustomisation;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            if (flipperManager.ControllerActive)
            {
                screenCharacterCustomisation.ScrollToButton(this.gameObject);
            }
        }
    }
}
