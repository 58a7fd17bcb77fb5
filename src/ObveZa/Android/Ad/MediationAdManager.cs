/*
 * Places a native mediation ad over the screen rectangle that a target object covers as seen
 * through a camera, and removes it again. The Create overloads narrow down in steps. The
 * parameterless one reads the inspector fields. The target overload turns the object's position
 * and scale into world-space corners. The private overload projects those corners to pixel edges
 * and calls the plugin's Create. Automatic creation is deferred to LateUpdate through a flag, and
 * autoDestroy ties removal to the component being disabled or destroyed. With isJapanese set,
 * every step returns false unless the device country is jp.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Ad
{
    public class MediationAdManager : DontDestroyAndroidSingleton<MediationAdManager>
    {
        public string id;
        public bool autoStart = false;
        public bool autoDestroy = false;
        public bool isJapanese = false;
        public Camera camera = null;
        public GameObject target = null;

        /// <summary>
        /// Raised by Start or OnEnable and cleared in LateUpdate before Create runs, so a first
        /// activation, which fires both, creates once.
        /// </summary>
        private bool isCreate = false;

        //-----------------------------

        private void Awake()
        {
            base.Awake();
        }

        private void Start()
        {
            if (autoStart)
            {
                isCreate = true;
            }
        }

        private void OnDestroy()
        {
            if (autoDestroy)
            {
                Destroy();
            }
        }

        private void OnEnable()
        {
            if (autoStart)
            {
                isCreate = true;
            }
        }

        /// <summary>
        /// Unity calls OnDisable before OnDestroy when an enabled object is destroyed, so with
        /// autoDestroy set both handlers send Destroy to the plugin.
        /// </summary>
        private void OnDisable()
        {
            if (autoDestroy)
            {
                Destroy();
            }
        }

        private void LateUpdate()
        {
            if (isCreate)
            {
                isCreate = false;
                Create();
            }
        }

        public static bool CreateAd()
        {
            if (DontDestroySingleton<MediationAdManager>.Instance == null)
            {
                return false;
            }
            return DontDestroySingleton<MediationAdManager>.Instance.Create();
        }

        public bool Create()
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            //Japan以外はサポート対象外の設定です。
            if (isJapanese)
            {
                if (UserDataManager.GetCountry().ToLower() != "jp")
                {
                    return false;
                }
            }

            return Create(id, camera, target);
        }

        public bool Create(string id, Camera camera, GameObject target)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            //Japan以外はサポート対象外の設定です。
            if (isJapanese)
            {
                if (UserDataManager.GetCountry().ToLower() != "jp")
                {
                    return false;
                }
            }

            if (target == null)
            {
                Debug.Log("Targetが指定されていません。");
                return false;
            }

            // The corners below treat the object's axes as the world axes; a rotated target only
            // gets this log line, and the unrotated box is still used.
            if (target.transform.rotation != Quaternion.identity)
            {
                Debug.Log("結果が正しくない可能性があります。");
            }

            // Corners are the centre plus or minus half the lossy scale; e.g. position (0, 0, 5)
            // with scale (4, 2, 1) gives top-left (-2, 1, 5) and bottom-right (2, -1, 5).
            Vector3 topLeft = new Vector3(target.transform.position.x - (target.transform.lossyScale.x * 0.5f),
                                          target.transform.position.y + (target.transform.lossyScale.y * 0.5f),
                                          target.transform.position.z);
            Vector3 bottomRight = new Vector3(target.transform.position.x + (target.transform.lossyScale.x * 0.5f),
                                              target.transform.position.y - (target.transform.lossyScale.y * 0.5f),
                                              target.transform.position.z);
            return Create(id, camera, topLeft, bottomRight);
        }

        private bool Create(string id, Camera camera, Vector3 topLeft, Vector3 bottomRight)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            //Japan以外はサポート対象外の設定です。
            if (isJapanese)
            {
                if (UserDataManager.GetCountry().ToLower() != "jp")
                {
                    return false;
                }
            }

            if (camera == null)
            {
                Debug.Log("Cameraが指定されていません。");
                return false;
            }

            // World to viewport to screen yields pixel coordinates with y counted up from the
            // bottom of the screen.
            topLeft = camera.ViewportToScreenPoint(camera.WorldToViewportPoint(topLeft));
            bottomRight = camera.ViewportToScreenPoint(camera.WorldToViewportPoint(bottomRight));

            int left = (int)topLeft.x;
            // Subtracting from Screen.height gives a top-origin y; e.g. on a 1920 pixel tall
            // screen a corner at y 1200 gives top 720. The int casts drop the fractional part.
            int top = (int)(Screen.height - topLeft.y);
            int right = (int)bottomRight.x;
            int bottom = (int)(Screen.height - bottomRight.y);
        
            return CallStaticAction("Create", id, left, top, right, bottom);
        }

        public static bool DestroyAd()
        {
            if (DontDestroySingleton<MediationAdManager>.Instance == null)
            {
                return false;
            }
            return DontDestroySingleton<MediationAdManager>.Instance.Destroy();
        }

        public bool Destroy()
        {
            //Japan以外はサポート対象外の設定です。
            if (isJapanese)
            {
                if (UserDataManager.GetCountry().ToLower() != "jp")
                {
                    return false;
                }
            }

            // The native call's result is not read; true means only that the country check passed.
            CallStaticAction("Destroy");
            return true;
        }
    }
}
