/*
 * Shows a promotional icon that links elsewhere. It downloads a link text and an icon image from
 * one of ten randomly chosen folders and shows a default texture in the meantime. Awake builds
 * both addresses before OnEnable and Start call Init, which starts both downloads as coroutines on
 * its first call only. Each download stores its result and calls SetSuccess, which moves mode to
 * Success only when link and texture are both present. Update then applies the texture once and
 * moves to Complete. A click opens the downloaded link, or the fixed default address if either
 * download is missing.
 */
using UnityEngine;
using System.Collections;
using System;

namespace ObveZa.MonoBehaviour.More
{
    public class IconManager : UnityEngine.MonoBehaviour
    {
        public const string Default = "http://more.example/";

        public string defaultUrl = Default;
        /// <summary>
        /// Holds the link text downloaded from Url; it stays empty until that download succeeds,
        /// and OpenMore and SetSuccess both check it.
        /// </summary>
        public string url = default(string);

        public string Url = default(string);
        public string Icon = default(string);
        public Texture defaultIcon = null;
                
        public Texture icon = null;

        public Material material = null;

        /// <summary>
        /// Init before any download, Connect while downloading, Success when link and icon are both
        /// in, Complete once the icon is on the material, and Failure when either download fails or
        /// has no address.
        /// </summary>
        public enum Mode
        {
            Init,
            Connect,
            Success,
            Failure,
            Complete
        }

        public Mode mode = Mode.Init;

        public bool isInit = false;

        //---------------------

        public void InitUrl()
        {
            // Unity's integer Random.Range excludes the upper bound, so id runs from 1 to 10.
            int id = UnityEngine.Random.Range(1, 11);

            Url = String.Concat("http://img.more.example/MORE_PLACEHOLDER_ID/334_DragonEgg/Icon/Icon_", id, "/url.txt");
            Icon = String.Concat("http://img.more.example/MORE_PLACEHOLDER_ID/334_DragonEgg/Icon/Icon_", id, "/icon.png");
        }

        void Awake()
        {
            InitUrl();
        }

        void Start()
        {
            Init();
        }

        void OnEnable()
        {
            Init();
        }

        void Update()
        {
            InitSetIconTexture();
        }

        void OnClick()
        {
            OpenMore();
        }

        private void Init()
        {
            if (!isInit)
            {
                // StartCoroutine runs each download up to its first yield before returning, so an
                // empty address sets Failure inside GetMore, and the Connect assigned here then
                // replaces it.
                isInit = true;
                GetMore();
                mode = Mode.Connect;
            }

            // Every Start or OnEnable resets the material to the default texture, even after the
            // downloaded icon was applied; mode is then Complete, so Update does not put the icon
            // back.
            MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
            if (mesh != null && mesh.material != null)
            {
                mesh.material.mainTexture = defaultIcon;
            }
        }

        //初期化した後、アイコンテクスチャセットが必要かチェックする
        private void InitSetIconTexture()
        {
            if (isInit)
            {
                if (mode == Mode.Success)
                {
                    MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
                    if (mesh != null && mesh.material != null)
                    {
                        mesh.material.mainTexture = icon;
                    }

                    mode = Mode.Complete;
                }
            }
        }

        //------------------------

        public void SetSuccess()
        {
            // Both downloads call this, so the one finishing second promotes mode if the other
            // succeeded; after a failure the missing link or texture keeps mode at Failure.
            if (icon != null)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    mode = Mode.Success;
                }
            }
        }

        public void OpenUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                Debug.Log("urlが設定されていません。");
                return;
            }
            Application.OpenURL(url);
        }

        public void OpenMore()
        {
            OpenMore(Default);
        }

        /// <summary>
        /// The argument is only the fallback; once both downloads have succeeded, the downloaded
        /// link in the url field is opened instead.
        /// </summary>
        public void OpenMore(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                Debug.Log("urlが設定されていません。");
                return;
            }

            if (string.IsNullOrEmpty(this.url) || icon == null)
            {
                Application.OpenURL(url);
            }
            else
            {
                Application.OpenURL(this.url);
            }
        }

        public void GetMore(string url, Action<string> SetUrl, string icon, Action<Texture> SetIcon)
        {
            GetUrl(url, SetUrl);
            GetIcon(icon, SetIcon);
        }

        public void GetMore(Action<string> SetUrl, Action<Texture> SetIcon)
        {
            GetMore(Url, SetUrl, Icon, SetIcon);
        }

        public void GetMore(string url, string icon)
        {
            GetMore(url, null, icon, null);
        }

        public void GetMore()
        {
            GetMore(Url, null, Icon, null);
        }

        //-----------------------

        public void GetUrl(string url, Action<string> SetUrl)
        {
            StartCoroutine(GetUrlThread(url, SetUrl));
        }

        public IEnumerator GetUrlThread(string url, Action<string> SetUrl)
        {
            if (string.IsNullOrEmpty(url))
            {
                mode = Mode.Failure;
                Debug.Log("urlが設定されていません。");
            }
            else
            {
                UnityEngine.WWW www = new UnityEngine.WWW(url);
                // Polls once per frame until the request finishes; the loop ends through break, so
                // the success or error branch runs exactly once.
                while (www != null)
                {
                    if (www.isDone)
                    {
                        if (string.IsNullOrEmpty(www.error))
                        {
                            // Stores the response body as the link OpenMore will open, then lets
                            // SetSuccess promote mode before the caller's callback receives the
                            // same text.
                            this.url = www.text;
                            SetSuccess();

                            if (SetUrl != null)
                            {
                                SetUrl(www.text);
                            }
                        }
                        else
                        {
                            mode = Mode.Failure;
                            Debug.Log("URLの取得に失敗しました。");
                        }
                        break;
                    }
                    yield return 0;
                }
            }
        }

        public void GetIcon(string icon, Action<Texture> SetIcon)
        {
            StartCoroutine(GetIconThread(icon, SetIcon));
        }

        public IEnumerator GetIconThread(string icon, Action<Texture> SetIcon)
        {
            if (string.IsNullOrEmpty(icon))
            {
                mode = Mode.Failure;
                Debug.Log("iconが設定されていません。");
            }
            else
            {
                UnityEngine.WWW www = new UnityEngine.WWW(icon);


                while (www != null)
                {
                    if (www.isDone)
                    {
                        if (string.IsNullOrEmpty(www.error))
                        {
                            // The response is decoded as a texture and kept for InitSetIconTexture
                            // to place on the MeshRenderer's material.
                            this.icon = www.texture;
                            SetSuccess();

                            if (SetIcon != null)
                            {
                                SetIcon(www.texture);
                            }
                        }
                        else
                        {
                            mode = Mode.Failure;
                            Debug.Log("アイコンの取得に失敗しました。");
                        }
                        break;
                    }
                    yield return 0;
                }
            }
        }
    }
}
