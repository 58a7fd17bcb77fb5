/*
 * Shows a scrollable ranking list for one egg and category. Start takes both ids from static
 * fields, requests the ranking, wires the buttons and records the camera's starting height. When
 * the JSON request succeeds, the list is rebuilt from a hidden template row, two dummy rows are
 * added, and the drag area is stretched to fit. The top and bottom buttons tween the camera
 * between the stored heights.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObveZa.Android;
using ObveZa.Basic;
using ObveZa.Scene.Main;
using ObveZa.MonoBehaviour;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Android.Analytics;

namespace ObveZa.Scene.Ranking{
/// <summary>
/// ランキングリスト表示画面　適用スクリプト.
/// </summary>
public class RankingListManager : UnityEngine.MonoBehaviour 
{
	/// <summary>戻るボタン.</summary>
	public CallbackRegister backButton;
	
	/// <summary>アップデートボタン.</summary>
	public CallbackRegister updateButton;
	
	/// <summary>一番上へボタン.</summary>
	public CallbackRegister topButton;
	
	/// <summary>一番下へボタン.</summary>
	public CallbackRegister bottomButton;
	
	/// <summary>ランキングリストオブジェクト.</summary>
	public RankingListIndex RankingListIndex;

	/// <summary>ダミーリストオブジェクト.</summary>
	public UnityEngine.GameObject dummyIndex;

	/// <summary>ランキングリストオブジェクト間の間隔.</summary>
	public Vector3 RankingListIndexSpace;

	/// <summary>ドラッグオブジェクト.</summary>
	public UnityEngine.GameObject dragObject;

	/// <summary>卵Id.</summary>
	public int eggId;

	/// <summary>カテゴリーId.</summary>
	public int categoryId;

	/// <summary>カメラ.</summary>
	public Camera moveCamera;
	
	/// <summary>最上部のインデックス指定.</summary>
	public float topIndex;
	
	/// <summary>最下部のインデックス指定.</summary>
	public float bottomIndex;

	/// <summary>ヘッダー.</summary>
	public HeaderManager header;

	/// <summary>ランキングリストオブジェクトリスト.</summary>
	List<UnityEngine.GameObject> indexList;

	/// <summary>ランキングオペレーション.</summary>
	JsonOperation rankingOperation;

	/// <summary>卵Id.</summary>
	public static int EggId;

	/// <summary>カテゴリーId.</summary>
	public static int CategoryId;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		// The static EggId and CategoryId must be set before this scene starts, because they
		// overwrite the instance values here.
		eggId = EggId;
		categoryId = CategoryId;
		// This only starts the request, and each clone is activated explicitly, so hiding the
		// template afterwards does not hide the rows.
		LoadRanking(eggId, categoryId);
		if (RankingListIndex != null) {
			RankingListIndex.gameObject.SetActive(false);
		}
		backButton.onClick = OnClickBackButton;
		updateButton.onClick = OnClickUpdateButton;
		topButton.onClick = OnClickTopButton;
		bottomButton.onClick = OnClickBottomButton;
		// The camera's starting world y becomes the top button's target. bottomIndex is set only
		// once rows exist.
		topIndex = moveCamera.gameObject.transform.position.y;
	}
	
	/// <summary>
	/// Modes the change.
	/// </summary>
	void ModeChange ()
	{
		
	}
	/// <summary>
	/// Loads the ranking.
	/// </summary>
	/// <param name="eggId">Egg identifier.</param>
	/// <param name="categoryId">Category identifier.</param>
	void LoadRanking (int eggId, int categoryId)
	{
		if (RankingListIndex == null) {
			Debug.Log ("RankingListIndexが未設定です。");
			return;
		}
		// Scale is reset to 1 before a reload. The success callback sets it again from the row
		// count.
		ObveZa.Basic.Transform.SetScaleY(dragObject.transform, 1.0f);
		// Rows from an earlier load, including dummy rows, are destroyed. Null entries are
		// skipped.
		if(!Collection.IsNullOrEmpty(indexList)){
			for(int i = 0; i < indexList.Count; i++){
				if(indexList[i] == null){
					continue;
				}
				ObveZa.Basic.GameObject.Destroy(indexList[i]);
			}
		}
		// LoadRankingSuccess and LoadRankingFailure are passed as the request's callbacks.
		rankingOperation = Service.LoadEggRankingList (SaveAndLoad.GetUserData ().deviceId,eggId,categoryId, LoadRankingSuccess, LoadRankingFailure);
		rankingOperation.Start ();
		// The loading indicator stays on until one of the callbacks turns it off.
		Loading.On ();
	}
	
	/// <summary>
	/// Loads the ranking success.
	/// </summary>
	void LoadRankingSuccess ()
	{
		// The failure path is taken here only if all three references are null at once.
		if (rankingOperation == null && RankingListIndex == null && dummyIndex == null) {
			LoadRankingFailure ();
			return;
		}
		// If parsing yields null, no rows are built and only the loading indicator is turned off.
		RankingStatusList rankList = rankingOperation.GetJson<RankingStatusList> ();
		// index counts only the rows actually created, so a null entry leaves no gap. For entries
		// [A, null, B], B sits one space below A.
		int index = 0;
		if (rankList != null) {
			header.titleLabel.text = rankList.rankName;
			indexList = new List<UnityEngine.GameObject>();
			for(int i = 0; i < rankList.rankList.Length; i++){
				if(rankList.rankList[i] == null){
					continue;
				}
				RankingListIndex listIndex = ObveZa.Basic.GameObject.Clone(RankingListIndex.gameObject).GetComponent<RankingListIndex>();
				listIndex.gameObject.name = RankingListIndex.gameObject.name;
				// Row n is offset from its local y by RankingListIndexSpace.y × n. For example,
				// with space.y = -100, row 2 sits 200 below.
				ObveZa.Basic.Transform.SetLocalPositionY(listIndex.gameObject.transform, listIndex.gameObject.transform.localPosition.y + (this.RankingListIndexSpace.y * index));
				listIndex.name.text = rankList.rankList[i].userName;
				listIndex.point.text = rankList.rankList[i].point;
				listIndex.date.text = rankList.rankList[i].updateTime;
				listIndex.gameObject.SetActive(true);
				this.indexList.Add(listIndex.gameObject);
				index++;
			}
			
			if(!Collection.IsNullOrEmpty(indexList)){
				// The last real row's world y is taken before the dummies are added. If no rows
				// were built, bottomIndex keeps its previous value.
				bottomIndex = indexList[indexList.Count-1].transform.position.y;
			}
			int rowCount = index;
			// The two dummies sit at rowCount and rowCount+1 spaces. With 5 real rows, they are at
			// offsets 5 and 6.
			for(int i = 0; i < 2; i++){
				UnityEngine.GameObject listIndex = ObveZa.Basic.GameObject.Clone(dummyIndex.gameObject);
				ObveZa.Basic.Transform.SetLocalPositionY(listIndex.transform, listIndex.gameObject.transform.localPosition.y + (RankingListIndexSpace.y * (rowCount + i)));
				listIndex.SetActive(true);
				this.indexList.Add(listIndex.gameObject);
				index++;
			}
			// The y scale spans all rows. With space.y = -100 and 5 rows plus 2 dummies, the scale
			// is 700; the minus sign makes it positive.
			ObveZa.Basic.Transform.SetScaleY(dragObject.transform, -RankingListIndexSpace.y * (index));
		}
		Loading.Off ();
	}
	
	/// <summary>
	/// Loads the ranking failure.
	/// </summary>
	void LoadRankingFailure ()
	{
		// Any failure leaves this screen for the quest list.
		ConnectFailure.NormalSceneChange (SceneManager.Scene.QuestList);
		Loading.Off ();
	}
	
	/// <summary>
	/// Raises the click back button event.
	/// </summary>
	void OnClickBackButton(){
        SceneManager.SceneBack(SceneManager.Effect.FadeInOut);
	}
	
	/// <summary>
	/// Raises the click home button event.
	/// </summary>
	void OnClickHomeButton(){
		SceneManager.SceneChange(ObveZa.Scene.Main.SceneManager.Scene.QuestList, SceneManager.Effect.FadeInOut);
	}

    /// <summary>
    /// Raises the click update button event.
    /// </summary>
    void OnClickUpdateButton()
    {

        // Update reloads by entering the RankingList scene again, where Start re-reads the static
        // ids.
        SceneManager.SceneChange(ObveZa.Scene.Main.SceneManager.Scene.RankingList, SceneManager.Effect.FadeInOut);
	}
	
	/// <summary>
	/// Raises the click top button event.
	/// </summary>
	void OnClickTopButton(){
		
		// This is an exact float comparison, so the tap is ignored only when the camera is exactly
		// at topIndex.
		if(moveCamera.gameObject.transform.position.y == topIndex){
			return;
		}
		
		// An existing SpringPosition is disabled and removed so it cannot keep moving the camera
		// while the tween runs.
		SpringPosition springPosition = moveCamera.GetComponent<SpringPosition>();
		if(springPosition != null){
			springPosition.enabled = false;
			Destroy(springPosition);
		}
		
		// Only world y is tweened, to topIndex, over 0.25 seconds at linear speed.
		Hashtable hash = new Hashtable();
		hash.Add ("y", topIndex);
		hash.Add ("time", 0.25f);
		hash.Add ("islocal", false);
		hash.Add ("easetype", iTween.EaseType.linear);
		iTween.MoveTo(moveCamera.gameObject, hash);
	}
	
	/// <summary>
	/// Raises the click bottom button event.
	/// </summary>
	void OnClickBottomButton(){
		
		// This mirrors the top button, using bottomIndex as set by the last successful load or its
		// serialized value.
		if(moveCamera.gameObject.transform.position.y == bottomIndex){
			return;
		}
		
		SpringPosition springPosition = moveCamera.GetComponent<SpringPosition>();
		if(springPosition != null){
			springPosition.enabled = false;
			Destroy(springPosition);
		}
		
		Hashtable hash = new Hashtable();
		hash.Add ("y", bottomIndex);
		hash.Add ("time", 0.25f);
		hash.Add ("islocal", false);
		hash.Add ("easetype", iTween.EaseType.linear);
		iTween.MoveTo(moveCamera.gameObject, hash);
	}
}
}
