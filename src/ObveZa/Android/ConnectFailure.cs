/*
 * Shows the connection-failure dialog and, once its positive button is pressed, moves to the scene
 * passed in beforehand. The scene is held on the singleton between those two calls, and nothing
 * happens while no instance exists.
 */
using ObveZa.Android.Dialog;
using ObveZa.MonoBehaviour.Singleton;
using ObveZa.Scene.Main;

namespace ObveZa.Android
{
    /// <summary>
    /// 通信エラーのダイアログの受け手（Mainシーンに置く）
    /// </summary>
    public class ConnectFailure : DontDestroySingleton<ConnectFailure>
    {
        private SceneManager.Scene scene;

        //通信エラーを知らせて、OKが押されたらシーンを移動する
        public static void NormalSceneChange(SceneManager.Scene scene)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.scene = scene;
            GenericDialog.ConnectFailureDialog(Instance.gameObject, "OnClickPositive");
        }

        /// <summary>
        /// The dialog is given this method only by its name as a string, so renaming it means
        /// changing that string too.
        /// </summary>
        private void OnClickPositive()
        {
            SceneManager.SceneChange(scene, SceneManager.Effect.FadeInOut);
        }
    }
}
