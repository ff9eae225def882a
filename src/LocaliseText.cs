using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
    /// <summary>
    /// Unity component that localises the text component of a game object.
    /// </summary>
    public class LocaliseText : MonoBehaviour
    {
        /// <summary>
        /// Use this for localisation object text component.
        /// </summary>
        public Text textComponent = null;

        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        public void Awake()
        {
            // An explicitly assigned Text is kept; only a missing one falls back to this object's
            // own Text.
            if (null == textComponent)
            {
                textComponent = GetComponent<Text>();
            }
        }

        /// <summary>
        /// Start is called just before any of the Update methods is called the first time.
        /// </summary>
        public void Start()
        {
            if (textComponent)
            {
                // The text set in the scene is used as the lookup key and then replaced by its
                // translation, so this runs once per instance.
                textComponent.text = HelperFunctions.Localise(textComponent.text);
            }
            else
            {
                TDebug.LogWarning(gameObject.name + " has no text component attached to it, yet it has a LocaliseText component.");
            }
        }
    };
}
