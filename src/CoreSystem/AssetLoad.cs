/*
 * Loads asset bundles and keeps the loaded ones in `assetDB`, keyed by lowercase bundle name, for
 * the life of the app, since its object survives scene loads. A request first starts a coroutine
 * that returns an AssetBundleReceiver, which the caller yields until it is done. The Load methods
 * then fetch assets from the cached bundle and never start a load themselves. A bundle is read
 * from a file under the streaming assets path when one exists, and is downloaded over HTTP
 * otherwise, if that is enabled. The static methods go through `_instance` without null checks, so
 * an instance must exist first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace CoreSystem {
	///シーンからはRootを指定、その下をBundle、その下をFileNameとする

	///<summary>
	///資源をロードする。pcはHttp経由
	///</summary>
	///
	[AddComponentMenu("Core/AssetLoad")]
    [DefaultExecutionOrder(-1000)]
    public class AssetLoad : MonoBehaviour {
		/// <summary>
		/// Set in Awake and cleared in OnDestroy. Each static wrapper relies on this being
		/// non-null.
		/// </summary>
		private static AssetLoad _instance = null;

		public static string AssetsPath;
		public bool LoadHTTP;
		public string assetURL = string.Empty;

		public Dictionary<string,AssetBundle> assetDB = new Dictionary<string,AssetBundle>();
		// Bundles being loaded into assetDB, so that a second load of one waits for the first.
		HashSet<string> assetLoading = new HashSet<string>();


		///<summary>
		///Awake時に呼ばれる。
		///</summary>
		void Awake() {
			_instance = this;
			DontDestroyOnLoad(gameObject);

        AssetsPath = GetAssetsPath();

            // Awake resets the storage mode, so SetStorageMode must be called after the instance
            // has woken.
            assetURL = string.Empty;
			LoadHTTP = false;
			Debug.Log("AssetLoad.Standby".Green());
		}
		// Start is called before the first frame update
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		void OnDestroy() {
			_instance = null;
		}

		/// <summary>
		/// Creates the loader only when none exists. Unity runs Awake during AddComponent, so
		/// `_instance` is set when this returns.
		/// </summary>
		public static void AddAssetLoad() {
			if (_instance==null) {
				GameObject go = new GameObject("AssetLoad");
				go.AddComponent<AssetLoad>();
			}
		}

		/// <summary>
		/// Ignored when no instance exists yet.
		/// </summary>
		public static void SetStorageMode(bool b,string url) {
			if (_instance!=null) {
				_instance._SetStorageMode(b, url);
			}
		}

		void _SetStorageMode(bool b, string url) {
			LoadHTTP = b;
			assetURL = url;
		}

		public string GetAssetsPath(){
        	return UnityEngine.Application.streamingAssetsPath;
		}

		///<summary>
		///プログラムから指定
		///</summary>
		public void RemoveAssetDB(string pd) {
            // Matches the key exactly. `Unload(false)` releases the bundle but leaves assets
            // already loaded from it alive.
            foreach (var k in assetDB.Keys.ToArray()) {
						if (k==pd) {
							
							assetDB[k].Unload(false);
							assetDB.Remove(k);
							break;
						}
			}
		}
		public void RemoveAssetDBContains(string pd) {
			// Matching keys are gathered first because removing entries from a dictionary while
			// enumerating it throws.
			List<string> buf = new List<string>();
			foreach (var k in assetDB.Keys.ToArray()) {
				if (k.Contains(pd)) {
					buf.Add(k);
				}
			}
			foreach(var v in buf) {
				assetDB[v].Unload(false);
				assetDB.Remove(v);
			}
		}
		/// <summary>
		/// Removes bundles whose key contains `pd`, except exact matches in `un`. For example, pd
		/// "chara" with un {"chara/a"} removes "chara/b" but keeps "chara/a".
		/// </summary>
		public void RemoveAssetDB(string pd,string[] un) {
			List<string> buf = new List<string>();
			foreach (var k in assetDB.Keys.ToArray()) {
				if (k.Contains(pd)) {
					bool ch = true;
					for (int j=0;j<un.Length;j++) {
						if (k==un[j]) {
							ch = false;
							break;
						}
					}
					if (ch) {
					  buf.Add(k);
					}
				}
			}
			foreach(var v in buf) {
				assetDB[v].Unload(false);
				assetDB.Remove(v);
			}
		}
		public void RemoveAssetDB(AssetBundleReceiver rv) {
			if (assetDB.ContainsKey(rv.bundle)) {
				assetDB[rv.bundle].Unload(false);
				assetDB.Remove(rv.bundle);
			}
		}
		public void RemoveAllAssetDB() {
			foreach (var k in assetDB.Keys) {
				// Unlike the other removals, `Unload(true)` also destroys every asset that was
				// loaded from these bundles.
				assetDB[k].Unload(true);
			}
			assetDB.Clear();
		}

		public static void UnloadDB(string pd) {
			_instance.RemoveAssetDB(pd);
		}
		public static void UnloadDBContains(string pd) {
			_instance.RemoveAssetDBContains(pd);
		}
		public static void UnloadDB(AssetBundleReceiver rv) {
			_instance.RemoveAssetDB(rv);
		}
		public static void UnloadDB(string pd,string[] un) {
			_instance.RemoveAssetDB(pd, un);
		}

		/// <summary>
		/// Keys are lowercase bundle names, so a mixed-case name here will not match.
		/// </summary>
		public static bool IsAssetDB(string pd) {
			return _instance.assetDB.ContainsKey(pd);
		}
		public static void UnloadDBAll() {
			_instance.RemoveAllAssetDB();
		}



        public static T ReadDataSet<T>() where T:class
        {
          // The resource path comes from the type name; for example, UserDataSet reads
          // "dataset/UserDataSet".
          return ReadDataSet<T>("dataset/"+typeof(T).Name);
        }
        public static T ReadDataSet<T>(string name) where T:class
        {
            Debug.Log($"ReadDataSet= {name}");
            T data = null;

            var bi = Resources.Load<TextAsset>(name);
            // A missing resource returns null without logging. A text that converts to null logs
            // an error and also returns null.
            if (bi!=null)
            {
                data = BinaryLoad.JsonToObject<T>(bi.text);
                if(data==null)
                {
                    Debug.LogError($"ReadDataSet.生成失敗= {name}");
                }
            }

            return data;
        }

		public string GetURI(string file) {
			string path = string.Empty;
			var ap = AssetsPath;
			if (LoadHTTP) {
				if (!string.IsNullOrEmpty(assetURL)) {
					path = assetURL + "/" + file;
				} else {
					path = ap + "/" + file;
				}
			} else if (ap.Contains("://") || ap.Contains(":///")) {
				path = ap + "/" + file;
			} else {
				path = "file:///" + ap + "/" + file;
			}
			return path;
		}

		#region Resources

		public static T Resource<T>(string fn) where T : UnityEngine.Object
        {
            // "atlas:icon" loads every T under "atlas" and returns the one named "icon", or null
            // if none matches.
            if (fn.Contains(":"))
            {
                var fns = fn.Split(':');

                var objs = Resources.LoadAll<T>(fns[0]);

                return Array.Find(objs, sprite => sprite.name.Equals(fns[1]));
            }
            else
            {
                return Resources.Load<T>(fn);
            }
        }
        #endregion

        #region Load
        /// <summary>
        /// This and the GetAssetBundleReceiver overloads all start the same coroutine and return
        /// the receiver at once, before anything is loaded.
        /// </summary>
        public static AssetBundleReceiver AssetLoaderDB(string name)
        {
            var receive = new AssetBundleReceiver(name);
            return _instance.AssetLoader(receive, receive.file);
        }
        public static AssetBundleReceiver AssetLoaderDB(AssetBundleReceiver callback)
        {
            return _instance.AssetLoader(callback, callback.file);
        }
        public static AssetBundleReceiver GetAssetBundleReceiver(string file)
        {
            var receive = new AssetBundleReceiver(file);
            return _instance.AssetLoader(receive, receive.bundle);
        }
        public static AssetBundleReceiver GetAssetBundleReceiver(string bundle,string file)
        {
            var receive = new AssetBundleReceiver(bundle,file);
            return _instance.AssetLoader(receive, receive.bundle);
        }
        public static AssetBundleReceiver GetAssetBundleReceiver(string bundle, string file,string sub)
        {
            var receive = new AssetBundleReceiver(bundle, file,sub);
            return _instance.AssetLoader(receive, receive.bundle);
        }

        public AssetBundleReceiver AssetLoader(AssetBundleReceiver callback, string key)
        {
            StartCoroutine(AssetLoadeStreamingAssets(callback));
            return callback;
        }
        /// <summary>
        /// Scene bundles are loaded on every request and are never put into `assetDB`.
        /// </summary>
        public static AssetBundleReceiver GetAssetBundleReceiverScene(string bundle)
        {
            var receive = new AssetBundleReceiver(bundle,string.Empty,string.Empty);
            return _instance.AssetLoaderScene(receive);
        }
        public AssetBundleReceiver AssetLoaderScene(AssetBundleReceiver callback)
        {
            StartCoroutine(AssetLoadeStreamingAssets(callback,false,true));
            return callback;
        }

        /// <summary>
        /// useWww selects the legacy WWW path over UnityWebRequest; sceneBundle marks a scene bundle, which
        /// forces a load and skips caching.
        /// </summary>
        public IEnumerator AssetLoadeStreamingAssets(AssetBundleReceiver callback,bool useWww = false,bool sceneBundle=false)
        {
            // Waiting one frame first lets the caller hold the receiver before any work or SetDone
            // happens.
            yield return null;


            callback.message = "nothing";

            // A load of the same bundle under way is waited for, and its bundle then reused.
            while (!sceneBundle && assetLoading.Contains(callback.bundle))
            {
                yield return null;
            }

            if (!assetDB.ContainsKey(callback.bundle) || sceneBundle)
            {
                if (!sceneBundle)
                    assetLoading.Add(callback.bundle);
                string lpath = AssetsPath + "/" + callback.bundle;
                callback.message = lpath;

                // A local file takes precedence over HTTP. If there is no file and HTTP is off,
                // isSuccess stays false and the message is the local path.
                if (File.Exists(lpath))
                {
                    var dl = AssetBundle.LoadFromFileAsync(lpath);
                    while (!dl.isDone)
                    {
                        yield return null;
                    }
                    var ab = dl.assetBundle;
                    // A local load counts as successful only when a bundle object came back.
                    callback.SetSuccess(ab != null);
                    if (callback.isSuccess)
                    {
                        if(!sceneBundle)
                          assetDB[callback.bundle] = ab;
                        callback.message = "LoadAssetBundle.localload(" + callback.bundle + ")= " + lpath;
                    }
                    else
                    {
                        callback.message = "LoadAssetBundle.error(" + callback.bundle + ")= " + lpath;
                    }
                }
                else if (LoadHTTP)
                {
                    string path = GetURI(callback.bundle);
                    Debug.Log($"LoadAssetBundle = {path}".Cyan());

                    if (useWww) {
                        using (WWW dl = new WWW(path))
                        {
                          while (!dl.isDone)
                            {
                              yield return null;
                            }
                          // On both download paths, success means the request reported no error
                          // text.
                          callback.SetSuccess(string.IsNullOrEmpty(dl.error));
                          if (callback.isSuccess)
                          {
                            if (!sceneBundle)
                                assetDB[callback.bundle] = dl.assetBundle;
                            callback.message = "LoadAssetBundle.download= " + callback.bundle+" -> "+path;
                          }
                          else
                          {
                              callback.message = "LoadAssetBundle.error= " + dl.error;
                          }
                       }
                    }
                    else
                    {
                        using (UnityWebRequest dl = UnityWebRequest.GetAssetBundle(path)){

                            Debug.Log($"LoadAssetBundle.conect= " + path);
                                dl.Send();
                        
                            while (!dl.isDone){
                                yield return null;
                            }
                            callback.SetSuccess(string.IsNullOrEmpty(dl.error));
                            if (callback.isSuccess)
                            {
                                if (!sceneBundle)
                                    assetDB[callback.bundle] = DownloadHandlerAssetBundle.GetContent(dl);
                                callback.message = "LoadAssetBundle.download= " + callback.bundle+" -> "+path;
                            }
                            else
                            {
                                callback.message = "LoadAssetBundle.error= " + dl.error;
                            }
                        }
                    }
                }
            }
            else
            {
                callback.message = "LoadAssetBundle.DB(" + callback.bundle + ")= true";
            }
            // The in-progress mark is removed whatever the outcome, so waiting requests can
            // continue. SetDone comes last so yielding callers resume only after the cache is
            // updated.
            if (!sceneBundle)
                assetLoading.Remove(callback.bundle);
            Debug.Log(callback.message);
            callback.SetDone();
        }
        #endregion

        #region Load Asset
        public static T Load<T>(string fn) where T : UnityEngine.Object
        {
            AssetBundleReceiver rcv = new AssetBundleReceiver(fn);
            return _instance.LoadAsset<T>(rcv);
        }
        public static T Load<T>(string bu, string fn) where T : UnityEngine.Object
        {
            AssetBundleReceiver rcv = new AssetBundleReceiver(bu, fn);
            return _instance.LoadAsset<T>(rcv);
        }
        public static T Load<T>(string bu, string fn, string sb) where T : UnityEngine.Object
        {
            AssetBundleReceiver rcv = new AssetBundleReceiver(bu, fn, sb);
            return _instance.LoadAsset<T>(rcv);
        }
        public static T Load<T>(AssetBundleReceiver rv) where T : UnityEngine.Object
        {
            return _instance.LoadAsset<T>(rv);
        }

        ///<summary>
        ///Asset読み込みのメイン
        ///</summary>
        public T LoadAsset<T>(AssetBundleReceiver rv) where T : UnityEngine.Object
		{
			T obj = null;

			// Returns null when the bundle has not been loaded into the cache; nothing is fetched
			// here.
			if(assetDB.ContainsKey(rv.bundle))
			{
                // With a sub name, the file is loaded with its sub-assets and the first one whose
                // name equals `sub` is returned, for example one sprite from a sliced sheet.
                if(!string.IsNullOrEmpty(rv.sub))
                {
                    var objs = assetDB[rv.bundle].LoadAssetWithSubAssets<T>(rv.file);
                    for (int j = 0; j < objs.Length; j++)
                    {
                        if (objs[j].name == rv.sub)
                        {
                            obj = objs[j];
                            break;
                        }
                    }
                }
                else
                {
                    obj = assetDB[rv.bundle].LoadAsset<T>(rv.file);
                }
            }

			Debug.Log((obj==null?$"LoadAsset.LoadAsset.error = {rv.bundle}@{rv.file}:{rv.sub}".Red():$"LoadAsset.LoadAsset.loaded = {rv.bundle}@{rv.file}:{rv.sub}".Cyan()));
			return obj;
		}

		public static void UpdateImage(Image sp, string fn) {
			// An empty name clears the sprite.
			if (fn == string.Empty) {
				sp.sprite = null;
			}else if (sp.sprite == null || sp.sprite.name!=fn) {
				sp.sprite = Load<Sprite>(fn);
				if (sp.sprite != null)
					sp.sprite.name = fn;
			}
		}

        #endregion

    }
}
