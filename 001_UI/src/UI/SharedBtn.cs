/*
 * Captures the whole screen when the attached Button is clicked and passes the image to a share
 * call along with a hashtag text. The click listener is added in Start and removed in OnDestroy,
 * and each click starts one capture coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace UI
{
    public class SharedBtn : MonoBehaviour
    {

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }
        void OnDestroy()
        {
            GetComponent<Button>().onClick.RemoveListener(OnClick);
        }

        void OnClick()
        {
            StartCoroutine(SaveScreenshot());
        }

        /// <summary>
        /// ReadPixels has to run after the frame has finished rendering, which is why it waits for
        /// end of frame before reading the screen.
        /// </summary>
        IEnumerator SaveScreenshot()
        {
            //WaitForEndOfFrame实例
            yield return new WaitForEndOfFrame();
            int width = Screen.width;
            int height = Screen.height;
            //实例化截屏所生成的图片格式Texture2D
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            //读取屏幕像素
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();

            UM_ShareUtility.ShareMedia("","#WarBoxes",tex);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}//end namespace
