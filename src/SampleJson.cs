/*
 * Demonstrates the JsonManager flow. Start creates an unstarted operation with success and failure
 * callbacks and parameter strings laid out as name and value pairs. Update polls it every frame,
 * starting it while in None, dropping it on Failure and reading the deserialized reply on Success.
 */
using UnityEngine;

public class SampleJson : MonoBehaviour {
	public ObveZa.MonoBehaviour.WWW.Json.JsonOperation operation;

	[System.Serializable]
	public class UpdateUserStatus {
		public int
			user_id
		;
		public string
			deviceId
		;
		public bool
			status
			, eof
		;
	}

	void Start() {
		operation = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(
			ObveZa.MonoBehaviour.WWW.Json.URL.UpdateUserStatus
			,
			delegate {
				Debug.Log( "通信が成功");
			}
			,
			delegate {
				Debug.Log( "通信が失敗" );
			}
			,
			"device_id" , "123456789"
			,
			"country_code" , "JP"
			,
			"user_name" , "キャラメル・ハニー・パンケーキ"
		);
	}

	void Update() {
		if( operation == null ) { return; }

		Debug.Log( ObveZa.Basic.String.Append( "mode : " , operation.mode.ToString() ) );

		if( operation.mode == ObveZa.MonoBehaviour.WWW.Json.JsonOperation.Mode.None ) {
			operation.Start();
		}

		if( operation.mode == ObveZa.MonoBehaviour.WWW.Json.JsonOperation.Mode.Failure ) {
			operation = null;
			return;
		}

		if( operation.mode == ObveZa.MonoBehaviour.WWW.Json.JsonOperation.Mode.Success ) {
			// A null result leaves the operation in place so deserialization is retried next
			// frame. Otherwise the four calls below reuse the object cached by this first call.
			if( operation.GetJson<UpdateUserStatus>() == null ) { return; }
			Debug.Log( operation.GetJson<UpdateUserStatus>().user_id );
			Debug.Log( operation.GetJson<UpdateUserStatus>().deviceId );
			Debug.Log( operation.GetJson<UpdateUserStatus>().status );
			Debug.Log( operation.GetJson<UpdateUserStatus>().eof );

			operation = null;
			return;
		}
	}
}
