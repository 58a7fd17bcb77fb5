/*
 * Provides a scene-wide dialog that other code can open through static calls, built on the open
 * logic inherited from SimpleDialog. The Instance property finds the component in the loaded scene
 * on first use and caches it. Awake removes any further GenericDialog component that is not the
 * found one. ConnectFailureDialog is a prepared Japanese connection error dialog with a single OK
 * button.
 */
using UnityEngine;
using ObveZa.Basic;
using GameObject = UnityEngine.GameObject;

namespace ObveZa.Android.Dialog
{
    public class GenericDialog : SimpleDialog
    {
        //-------------------------------

        private static GenericDialog instance = null;

        public static GenericDialog Instance
        {
            get
            {
                // Unity's null check also treats a destroyed component as null, so once the cached
                // object is destroyed, the next access searches the scene again; if none exists,
                // each access logs and returns null.
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(GenericDialog)) as GenericDialog;

                    if (instance == null)
                    {
                        Debug.Log(String.Append(typeof(GenericDialog).Name, "は存在しません。"));
                    }
                }
                return instance;
            }
        }

        //--------------------

        protected void Awake()
        {
            CheckExistInstance();
        }

        protected bool CheckExistInstance()
        {            
            if (this == Instance)
            {
                return true;
            }
            
            // Destroy(this) removes only this component, leaving its GameObject in place.
            Destroy(this);
            return false;
        }

        //--------------------------

        public static bool OpenDialog(string title, 
                                      string text, 
                                      string positiveText, GameObject positiveGameObject, string positiveMethod,
                                      string neutralText, GameObject neutralGameObject, string neutralMethod,
                                      string negativeText, GameObject negativeGameObject, string negativeMethod,
                                      R.drawable icon, 
                                      string parameter)
        {
            if (Instance == null)
            {
                return false;
            }
            Instance.Open(title, 
                          text, 
                          positiveText, positiveGameObject, positiveMethod, 
                          neutralText, neutralGameObject, neutralMethod, 
                          negativeText, negativeGameObject, negativeMethod, 
                          icon, 
                          parameter);
            // True only means the request was handed to Open; Open itself still just logs and
            // returns when the native dialog manager is missing.
            return true;
        }

        public static bool ConnectFailureDialog(GameObject positiveGameObject, string positiveMethod)
        {
            return OpenDialog("通信エラー",
                              "通信が失敗しました。\n電波の良い所で再度お試しください。",
                              "OK",
                              positiveGameObject,
                              positiveMethod,
                              string.Empty,
                              null,
                              string.Empty,
                              string.Empty,
                              null,
                              string.Empty,
                              R.drawable.ic_dialog_alert,
                              string.Empty);
        }
    }
}
