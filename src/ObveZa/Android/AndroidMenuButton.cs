/*
 * Turns the Android menu key into an exit prompt. The title and buttons are in Japanese when the
 * user data manager exists and reports jp, and in English otherwise; the body text field is left
 * as set.
 */
using UnityEngine;
using ObveZa.Android.Dialog;
using ObveZa.Basic;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android
{
    public class AndroidMenuButton : SimpleDialog
    {
        //----------------------------

        void Start()
        {
            base.Start();
        }

        void Update()
        {
            base.Update();

            if (AndroidManager.AndroidButton(KeyCode.Menu))
            {
                if (DontDestroySingleton<UserDataManager>.Instance != null && UserDataManager.GetCountry().ToLower() == "jp")
                {
                    title = "終了しますか？";
                    positiveText = "はい";
                    negativeText = "いいえ";
                }
                else
                {
                    title = "Exit the app?";
                    positiveText = "Yes";
                    negativeText = "No";
                }

                Open();
            }
        }

        //---------------

        private void Positive()
        {
            // Reached by name as the positive button's handler when positiveMethod names it. It
            // quits the application, while Neutral and Negative do nothing.
            Application.Quit();
        }

        private void Neutral()
        {
        }

        private void Negative()
        {
        }
    }
}
