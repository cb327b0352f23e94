using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// The placeholder WebUIAtlasManager shows on a sprite while its atlas loads. state is 1 while
    /// it is in use, 2 or more once its sprite is ready (LoopCheck pools it), and negative to have
    /// it destroyed.
    /// </summary>
    public class WebLoadingUI : MonoBehaviour
    {
        public int state;
        /// <summary>Its size in pixels.</summary>
        public int uiWidth = 60;
        /// <summary>The part that shows.</summary>
        public GameObject content;

        public void DoShow()
        {
            content.SetActive(true);
        }

        public void Hide()
        {
            content.SetActive(false);
        }

        /// <summary>Shows it again, as its sprite still waits.</summary>
        public void CheckShow()
        {
            DoShow();
        }
    }
}
