/*
 * Shows the application version with a prefix, "v" by default, in a Text taken from this object
 * when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
    public class SetVersionNumber : MonoBehaviour
    {
        //Inspector Vars
        public Text textComp;
        public string prefix = "v";

        #region Unity Methods
        void Start()
        {
            if(null == textComp){ textComp = GetComponent<Text>(); }
            textComp.text = prefix+Application.version;
        }
        #endregion
    }
}//End of namespace
