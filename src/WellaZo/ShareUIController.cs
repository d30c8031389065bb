using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;

namespace WellaZo
{
    /// <summary>
    /// On the share panel. UIManager sets ImgTex and AnimClip before it activates the panel, so
    /// they may be set before Awake.
    /// </summary>
    public class ShareUIController : MonoBehaviour
    {
        /// <summary>
        /// Raised by a tap on the container; UIManager zooms the container in or out.
        /// </summary>
        public static event Action TouchShareUI;

        public Button container;
        public RawImage sharedImage;
        public string shareMessage = "Look at my run!";
        public string screenshotFileName = "screenshot.png";

        private Texture2D imgTex;

        public Texture2D ImgTex
        {
            get { return imgTex; }
            set
            {
                imgTex = value;
                if (imgTex != null)
                    sharedImage.texture = imgTex;
            }
        }

        // Nothing plays the clip; it is kept for sharing.
        public AnimatedClip AnimClip { get; set; }

        private void Awake()
        {
            container.onClick.AddListener(OnTouchContainer);
        }

        void OnTouchContainer()
        {
            if (TouchShareUI != null)
                TouchShareUI();
        }

        /// <summary>
        /// The share button's handler: saves ImgTex as a PNG under persistentDataPath and hands
        /// the file to the Android share sheet.
        /// </summary>
        public void ShareScreenshot()
        {
            if (ImgTex == null)
            {
                Debug.Log("ShareScreenshot: no captured screenshot");
                return;
            }
            string path = Path.Combine(Application.persistentDataPath, screenshotFileName);
            File.WriteAllBytes(path, ImgTex.EncodeToPNG());
            AndroidNativeShare.ShareImage(path, shareMessage);
        }
    }
}
