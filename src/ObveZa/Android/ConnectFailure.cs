using ObveZa.Android.Dialog;
using ObveZa.Scene.Main;

namespace ObveZa.Android
{
    public static class ConnectFailure
    {
        //通信エラーを知らせて、シーンを移動する
        public static void NormalSceneChange(SceneManager.Scene scene)
        {
            GenericDialog.ConnectFailureDialog(null, string.Empty);
            SceneManager.SceneChange(scene, SceneManager.Effect.FadeInOut);
        }
    }
}
