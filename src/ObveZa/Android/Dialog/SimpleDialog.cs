/*
 * Describes a native Android dialog through inspector fields and opens or closes it through the
 * DialogManager singleton. Setting open to true at any time makes the next Start, OnEnable or
 * Update open the dialog once. autoClose closes all native dialogs when the component is disabled
 * or destroyed. Each Open overload ends in the one taking a DialogManager, which turns GameObject
 * references into names and the icon into a numeric string before forwarding.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Dialog
{
    public class SimpleDialog : UnityEngine.MonoBehaviour
    {
        //-------------------------------

        public bool open = false;
        /// <summary>
        /// Cleared before CloseAll runs, so when OnDisable and then OnDestroy both fire, only the
        /// first sends closeAllDialog.
        /// </summary>
        public bool autoClose = false;
        public string title;
        public string text;
        public string positiveText;
        public GameObject positiveGameObject = null;
        public string positiveMethod;
        public string neutralText;
        public GameObject neutralGameObject = null;
        public string neutralMethod;
        public string negativeText;
        public GameObject negativeGameObject = null;
        public string negativeMethod;
        /// <summary>
        /// Sent as the decimal text of its integer value; e.g. a member whose value is 7 is sent as
        /// "7".
        /// </summary>
        public R.drawable icon;
        public string parameter;

        //-------------------------------

        protected void Start()
        {
            if (open)
            {
                open = false;
                Open();
            }
        }

        protected void OnEnable()
        {
            if (open)
            {
                open = false;
                Open();
            }
        }

        protected void Update()
        {
            
            // The flag is cleared before Open, so each request opens at most once; if Open returns
            // early because DialogManager is missing, the request is dropped, not retried.
            if (open)
            {
                open = false;
                Open();
            }
        }

        protected void OnDestroy()
        {
            if (autoClose)
            {
                autoClose = false;
                CloseAll();
            }
        }

        protected void OnDisable()
        {
            if (autoClose)
            {
                autoClose = false;
                CloseAll();
            }
        }

        //-------------------------------

        public void Open()
        {
            // Passes the current field values; the icon enum is cast to int and formatted as text
            // because every native argument is a string.
            Open(DontDestroySingleton<DialogManager>.Instance, title, text, positiveText, positiveGameObject, positiveMethod, neutralText, neutralGameObject, neutralMethod, negativeText, negativeGameObject, negativeMethod, ((int)icon).ToString(), parameter);
        }

        public void Open(DialogManager instance,
                         string title, string text,
                         string positiveText, GameObject positiveGameObject, string positiveMethod,
                         string neutralText, GameObject neutralGameObject, string neutralMethod,
                         string negativeText, GameObject negativeGameObject, string negativeMethod,
                         string icon, string parameter)
        {
            if (instance == null)
            {
                Debug.Log("ObveZa.Android.Dialog.DialogManager.Instanceが生成されていません。");
                return;
            }

            // Unassigned target objects are sent as empty names; only names are sent, so the
            // receiving object is identified by its name alone.
            string positiveGameObjectName = string.Empty;
            string neutralGameObjectName = string.Empty;
            string negativeGameObjectName = string.Empty;

            if (positiveGameObject != null)
            {
                positiveGameObjectName = positiveGameObject.name;
            }

            if (neutralGameObject != null)
            {
                neutralGameObjectName = neutralGameObject.name;
            }

            if (negativeGameObject != null)
            {
                negativeGameObjectName = negativeGameObject.name;
            }

            instance.OpenDialog(title, 
                                text,
                                positiveText, positiveGameObjectName, positiveMethod,
                                neutralText, neutralGameObjectName, neutralMethod,
                                negativeText, negativeGameObjectName, negativeMethod, 
                                icon, 
                                parameter);
        }

        /// <summary>
        /// Takes explicit values instead of the fields, so the component's own settings are left
        /// unchanged.
        /// </summary>
        public void Open(string title, 
                         string text, 
                         string positiveText, GameObject positiveGameObject, string positiveMethod, 
                         string neutralText, GameObject neutralGameObject, string neutralMethod, 
                         string negativeText, GameObject negativeGameObject, string negativeMethod, 
                         R.drawable icon, 
                         string parameter)
        {
            Open(DontDestroySingleton<DialogManager>.Instance, title, text, positiveText, positiveGameObject, positiveMethod, neutralText, neutralGameObject, neutralMethod, negativeText, negativeGameObject, negativeMethod, ((int)icon).ToString(), parameter);
        }
    
        public void Close()
        {
            Close(DontDestroySingleton<DialogManager>.Instance);
        }

        /// <summary>
        /// Closes through the native closeDialog, while CloseAll uses closeAllDialog; both only log
        /// when the manager is missing.
        /// </summary>
        public void Close(DialogManager instance)
        {
            if (instance == null)
            {
                Debug.Log("ObveZa.Android.Dialog.DialogManager.Instanceが生成されていません。");
                return;
            }

            instance.CloseDialog();
        }

        public void CloseAll()
        {
            CloseAll(DontDestroySingleton<DialogManager>.Instance);
        }

        public void CloseAll(DialogManager instance)
        {
            if (instance == null)
            {
                Debug.Log("ObveZa.Android.Dialog.DialogManager.Instanceが生成されていません。");
                return;
            }

            instance.CloseAllDialog();
        }
    }
}
