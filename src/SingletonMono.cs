/*
 * Gives a MonoBehaviour subclass T one shared instance that is found in the scene rather than
 * created. Instance and Init both look it up with FindObjectsOfType and keep the first match in a
 * static field. Awake calls Init, so a later copy destroys its own GameObject. OnDestroy clears
 * the field when the held object goes, and after OnApplicationQuit, Instance returns null from
 * then on.
 */
using UnityEngine;

/// <summary>
/// 自動適用しない
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance = null;
	private static object _syncobj = new object();

	/// <summary>
	/// シーン遷移等でシングルトンが長生きしすぎてたらDestroyしたのでApplication終了とみなし、予期しないインスタンスの生成を阻止する
	/// </summary>
	private static bool appIsClosing = false;

	/// <summary>
	/// いわゆるインスタンス
	/// </summary>
	public static T Instance
	{
		get {
			if (appIsClosing) {
				// シーン遷移で破棄した場合
				return null;
			}

			lock (_syncobj) {
				if (_instance == null) {
					//シーン上の検索でインスタンスを保持する
					T[] fInstances = GameObject.FindObjectsOfType<T> ();

					// Only the first match is kept; with several matches, the rest stay alive and
					// an error is logged.
					if ( fInstances.Length > 0 ) _instance = fInstances[0];
					if ( fInstances.Length > 1) Debug.LogError("There is more than one " + typeof(T).Name + " in the scene." );
				}

				return _instance;
			}
      }
  }

  protected void Awake()
  {
      Init();
  }

  protected bool Init()
  {
      // 自動的にインスタンスをGetしにいかない設計とする。
      if (_instance == null) {
          //シーン上の検索でインスタンスを保持する
          T[] fInstances = GameObject.FindObjectsOfType<T> ();

          if ( fInstances.Length > 0 ) _instance = fInstances[0];
      } else {
          //2重起動したら2つ目を削除
          DestroyObject(this.gameObject);
          return false;
      }
      return true;
  }

  /// <summary>
  /// Application終了時に呼ばれる
  /// </summary>
  protected virtual void OnApplicationQuit () {
      appIsClosing = true;
  }

  /// <summary>
  /// Destroy時に呼ばれる
  /// </summary>
  protected virtual void OnDestroy()
  {
      if (_instance == this) {
          _instance = null;
      }
  }

}
