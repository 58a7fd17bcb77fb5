/*
 * Component that records its object's world position in start and clears isMove when it starts;
 * finish and startCount are left for other code to set.
 */
using UnityEngine;

using ObveZa.Basic;

namespace ObveZa.Scene.QuestMain {
public class Comment : UnityEngine.MonoBehaviour {
    #region 変数宣言

    [SerializeField] public UILabel label;

    [HideInInspector] public Vector3 start;
    [HideInInspector] public Vector3 finish;
    [HideInInspector] public bool isMove;
    [HideInInspector] public float startCount;

    #endregion

    #region メインメソッド

    private void Start () {
        start               = base.gameObject.transform.position;
        isMove              = false;
	}

    #endregion
}
}
