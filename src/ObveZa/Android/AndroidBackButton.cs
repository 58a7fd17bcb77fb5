/*
 * Turns the Android back key into an exit confirmation dialog, choosing Japanese or English
 * wording by device country on each press and then opening the dialog built from the inherited
 * fields.
 */
using UnityEngine;
using ObveZa.Android.Dialog;

namespace ObveZa.Android
{
    public class AndroidBackButton : SimpleDialog
    {
        void Start()
        {
            base.Start();
        }

        void Update()
        {
            base.Update();

            if (AndroidManager.AndroidButton(KeyCode.Escape))
            {
                if (UserDataManager.GetCountry().ToLower() == "jp")
                {
                    title = "確認";
                    text = "アプリを終了しますか？";
                    positiveText = "はい";
                    negativeText = "いいえ";
                }
                else
                {
                    title = "Exit";
                    text = "Exit the app?";
                    positiveText = "Yes";
                    negativeText = "No";
                }

                Open();
            }
        }

        //---------------------

        private void Positive()
        {
            // These private handlers are reached by name, so they run only if the inherited method
            // fields name them; they map to the native OnDestroy, Exit and OnPause commands.
            AndroidCommandManager.OnDestroy();
        }

        private void Neutral()
        {
            AndroidCommandManager.Exit();
        }

        private void Negative()
        {
            AndroidCommandManager.OnPause();
        }
    }
}
