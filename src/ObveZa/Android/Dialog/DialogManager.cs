/*
 * Forwards dialog requests to the native plugin: one call opens a dialog with up to three buttons,
 * and two close the current dialog or all of them. Each button is described by its text plus a
 * GameObject name and a method name, passed as plain strings so the native side can route the
 * press back into Unity.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Dialog
{
    public class DialogManager : DontDestroyAndroidSingleton<DialogManager>
    {
        //----------------------------

        void Start()
        {

        }

        //パラメータは、全て引数との対応関係を間違えないように注意しなければならない。
        public void OpenDialog(string title, //タイトル
                               string text, //テキスト
                               string positiveText, //OKボタンのテキスト
                               string positiveGameObject, //OKボタンの場合に送信するGameObject
                               string positiveMethod, //OKボタンの場合にコールするSendMessage
                               string neutralText, //中立ボタンのテキスト
                               string neutralGameObject, //中立ボタンの場合に送信するGameObject
                               string neutralMethod, //中立ボタンの場合にコールするSendMessage
                               string negativeText, //キャンセルボタンのテキスト
                               string negativeGameObject, //キャンセルボタンの場合に送信するGameObject
                               string negativeMethod, //キャンセルボタンの場合にコールするSendMessage
                               string icon, //アイコンのリソースidを文字列に変換した値を設定する
                               string parameter) //設定したパラメータがコールしたSendMessageの引数に設定される
        {
            // The 13 arguments reach the Java openDialog in exactly this order, so the Java
            // signature must match it position by position; swapping two strings still compiles
            // but mislabels buttons or callbacks.
            CallStaticAction("openDialog", title, text, 
                                           positiveText, positiveGameObject, positiveMethod, 
                                           neutralText, neutralGameObject, neutralMethod, 
                                           negativeText, negativeGameObject, negativeMethod, 
                                           icon, parameter);
        }

        public void CloseDialog()
        {
            CallStaticAction("closeDialog");
        }

        public void CloseAllDialog()
        {
            CallStaticAction("closeAllDialog");
        }
    }
}
