/*
 * Gives a MonoBehaviour subclass T one instance that survives scene loads and is created on
 * demand. Instance first searches the scene. If nothing is found, it adds T to a GameObject named
 * after the type's full name, reusing an active object with that name when there is one. Init, run
 * from Awake, marks the component to persist across loads and then either records the first scene
 * match or destroys the GameObject of a second copy. After OnApplicationQuit, Instance returns
 * null.
 */
using UnityEngine;

/// <summary>
/// 破棄しないシングルトン
/// OnApplicationQuit,OnDestroy　機能しない
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class SingletonMonoDontDestroy<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance = null;
    private static object _syncobj = new object();

    /// <summary>
    /// シーン遷移等でシングルトンが長生きしすぎてたらDestroyしたのでApplication終了とみなし、予期しないインスタンスの生成を阻止する
    /// </summary>
    private static bool appIsClosing = false;

    public static T Instance
    {
        get {
            if (appIsClosing) {
                // シーン遷移で破棄した場合
                return null;
            }

            lock (_syncobj) {
                if (_instance == null) {
                    T[] fInstances = GameObject.FindObjectsOfType<T> ();

                    if ( fInstances.Length > 0 ) _instance = fInstances[0];
                    if (fInstances.Length > 1) Debug.LogError("There is more than one " + typeof(T).Name + " in the scene.");

                    // 自動で作る時
                    if (_instance == null) {
                        // Type.ToString gives the namespace-qualified name, so for a type
                        // Game.Audio the object is looked up and created as "Game.Audio".
                        string goName = typeof(T).ToString();
                        GameObject go = GameObject.Find(goName);
                        if (go == null) {
                            go = new GameObject(goName);
                        }
                        // AddComponent runs the new component's Awake at once, so Init has
                        // normally already recorded this same component by the time this
                        // assignment stores it.
                        _instance = go.AddComponent<T>();
                    }
                }

                return _instance;
            }
      }
  }

  /// <summary>
  /// Awakeで呼ばれる
  /// 1. this.gameObjectにコンポーネントとして追加
  /// 2. DontDestroyOnLoad
  /// </summary>
  protected void Awake()
  {
      Init();
  }

/// <summary>
/// in override func.
/// Initが最初に仕様されるようにすること
/// </summary>
/// <returns><c>true</c>, if init was given, <c>false</c> otherwise.</returns>
  protected bool Init()
  {
      // シーンを遷移してもインスタンスを保持する
      DontDestroyOnLoad (this);

      if (_instance == null) {
           //シーン上の検索でインスタンスを保持する
          T[] fInstances = GameObject.FindObjectsOfType<T> ();

          if ( fInstances.Length > 0 ) _instance = fInstances[0];
      } else {
          //2重起動したら2つ目を削除
          DestroyObject(gameObject);
          return false;
      }
      return true;
  }

    /// <summary>
    /// 破棄しないのでほぼ機能しない
    /// Application終了時に呼ばれる
    /// </summary>
    protected virtual void OnApplicationQuit () {
        appIsClosing = true;
    }

    /// <summary>
    /// 破棄しないのでほぼ機能しない
    /// Destroy時に呼ばれる
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (_instance == this) {
            _instance = null;
        }
    }

}
