/*
 * Builds an on-screen debug readout each frame when isScreen is set. Awake hooks Unity's log
 * callback so that non-warning messages land in a static queue. Update calls Draw, which runs the
 * three static delegates in order (memory, frames per second, queued log) and writes their joined
 * text to the GUIText found at "Debug/Text". The counters and the log queue are static, so every
 * DrawView shares them.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using ObveZa.Basic;
using GameObject = UnityEngine.GameObject;
namespace ObveZa.MonoBehaviour.Profiler
{
	public class DrawView : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Seconds of real time over which frames are counted before the FPS figure is recomputed.
		/// </summary>
		private const float INTERVAL = 0.5f;
		/// <summary>
		/// Number of log entries kept; when the queue is full, the oldest is dropped before a new
		/// one is added.
		/// </summary>
		private const int MAX_LOG_QUEUE = 30;
		public bool isScreen;

		private GUIText guiText;
		//描画delegate
		private readonly DrawScreen[] debugDelegate = new DrawScreen[] {
			Memory,
			FramesPerSecond,
			Log
		};

		private static float oldTime = 0;
		private static float frameRate;
		private static float time;
		private static int frame;

		private static Queue logQueue;
		private static IEnumerator logIEnum;

		private void Awake()
		{
			if (isScreen) 
			{
				Application.RegisterLogCallback (new Application.LogCallback (DebugLogHandler));
			}
		}

		private void Start()
		{
			DontDestroyOnLoad(gameObject);
			if (isScreen)
			{
				// The GUIText is looked up under the same isScreen flag that lets Update call
				// Draw, so Draw never runs without it.
				guiText = GameObject.Find ("Debug/Text").GetComponent<GUIText> ();
			}
		}

		private void Update()
		{
			if (isScreen) 
			{
				Draw ();
			}
		}

		private void Draw()
		{
			guiText.text = string.Empty;
			StringBuilder builder = new StringBuilder();
			for(int i=0; i<debugDelegate.Length; i++)
			{
				builder.Append(debugDelegate[i]());
			}
			guiText.text = builder.ToString();
		}

		/// <summary>
		/// メモリー使用量を取得
		/// </summary>
		/// <returns>表示用メモリー</returns>
		private static string Memory()
		{
			// usedHeapSize is in bytes, so dividing by 1024*1024 gives whole megabytes (52,428,800
			// bytes shows as 50); systemMemorySize is already in megabytes.
			return String.Append
				(
					"Memory : ",
					// 使用しているヒープ数を取得
					UnityEngine.Profiler.usedHeapSize / (1024u * 1024u),
					" / ",
					SystemInfo.systemMemorySize,
					" MB", "\n"
				);
		}

		private static string FramesPerSecond()
		{
			// frame counts calls since the last recompute, which is one per Update while Draw
			// runs.
			frame++;
			time = Time.realtimeSinceStartup - oldTime;
			if (time >= INTERVAL)
			{
				// For example, 31 frames over 0.52 s gives about 59.6; between recomputes the last
				// rate is repeated, and it reads 0 until the first 0.5 s has passed.
				frameRate = frame / time;
				oldTime = Time.realtimeSinceStartup;
				frame = 0;
				return String.Append("FPS : ", frameRate.ToString(), "\n");
			}
			return String.Append("FPS : ", frameRate.ToString(), "\n");
		}

		/// <summary>
		/// Debug.Logの情報を表示用に変換する
		/// </summary>
		/// <returns>表示用ログ</returns>
		private static string Log()
		{
			if(logQueue==null)
			{
				logQueue = new Queue();
			}

			StringBuilder builder = new StringBuilder();
			// Each entry already ends with a newline, so joining in queue order lists the oldest
			// first, one per line.
			logIEnum = logQueue.GetEnumerator();
			while(logIEnum.MoveNext())
			{
				builder.Append(logIEnum.Current.ToString());
			}

			return builder.ToString();
		}

		/// <summary>
		/// Debug.LogをQueueに突っ込み表示する情報をためておく
		/// </summary>
		/// <param name="condition">条件</param>
		/// <param name="stackTrace">StackTrace</param>
		/// <param name="type">Type</param>
		private void DebugLogHandler(string condition, string stackTrace, LogType type)
		{
			// Warningの場合は表示しない
			switch(type)
			{
			// Warnings are dropped before they can take a queue slot; every other LogType is kept.
			case LogType.Warning:
				return;
			}

			if(logQueue==null)
			{
				logQueue = new Queue();
			}

			if(logQueue.Count >= MAX_LOG_QUEUE)
			{
				// 一番古いものを削除して新しい情報を突っ込む
				logQueue.Dequeue();
			}
			logQueue.Enqueue(String.Append(type.ToString(), " : ", condition, "\n"));
		}
	}
}
