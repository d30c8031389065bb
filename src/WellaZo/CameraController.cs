using UnityEngine;

namespace WellaZo
{
    /// <summary>
    /// On the main camera. The blur is only a state here; nothing draws it.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        public bool IsBlurred { get; private set; }

        public void EnableBlur()
        {
            IsBlurred = true;
        }

        public void DisableBlur()
        {
            IsBlurred = false;
        }
    }
}
