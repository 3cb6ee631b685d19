/*
 * Keeps a persistent pool of effect objects, one list per prefab, matched purely by GameObject
 * name. Start instantiates a buffer of inactive copies for each prefab. GetObjectForType hands out
 * the first pooled copy or, if allowed, a new one, and PoolObject deactivates an object and puts
 * it back on the list whose prefab has the same name. The Generate methods take an inactive copy,
 * place and orient it by the camera, then activate it. PoolObjectAll returns every active child at
 * once.
 */
using UnityEngine;

using System.Collections.Generic; // List を使用するのに必要なライブラリ

namespace zenvitra
{
	public class FXPool : Singleton<FXPool>
	{
		public GameObject[] objectPrefabs;	// インスペクタから初期状態でオブジェクトのプールに追加する
		
		/// <summary>
		/// Indexed in parallel with objectPrefabs and built in Start.
		/// </summary>
		public List<GameObject>[] pooledObjects;	// 使用中ではない、プールされたオブジェクトのリスト
		public int[] amountToBuffer;	// 初期状態でプールに追加するオブジェクトの数
		public int defaultBufferAmount = 3; // amountToBuffer 配列に値がないオブジェクトのバッファ量
		void Awake()
		{
			// 既に存在しているUtilityのインスタンスを削除する
			if (this != Singleton<FXPool>.I)
			{
				Destroy(this.gameObject);
				return;
			}
			DontDestroyOnLoad(this.gameObject);
		}

		public void GenerateCargoDisappearFX(Vector3 position)
		{
			// Passing onlyPooled true and isActivate false means an empty pool yields null and no
			// effect, and the object is positioned before it is switched on.
			GameObject obj = GetObjectForType("CargoDisappearFX", true, false);
			if(obj != null)
			{
				obj.transform.position = position;
				GameObject camObj = Singleton<MainCameraManager>.I.gameObject;
				if(camObj != null)
				{
					// Points the effect's forward along the camera's forward and its up along the
					// camera's up.
					obj.transform.LookAt(obj.transform.position + camObj.transform.forward, camObj.transform.up);
				}
				obj.SetActive(true);
			}
		}

		public void GenerateCargoGenerateFX(Vector3 position)
		{
			GameObject obj = GetObjectForType("CargoGenerateFX", true, false);
			if(obj != null)
			{
				obj.transform.position = position;
				GameObject camObj = Singleton<MainCameraManager>.I.gameObject;
				if(camObj != null)
				{
					obj.transform.LookAt(obj.transform.position + camObj.transform.forward, camObj.transform.up);
				}
				obj.SetActive(true);
			}
		}

		public void GeneratePlayerDisappearFX(Vector3 position)
		{
			GameObject obj = GetObjectForType("PlayerDisappearFX2", true, false);
			if(obj != null)
			{
				obj.transform.position = position;
				GameObject camObj = Singleton<MainCameraManager>.I.gameObject;
				if(camObj != null)
				{
					obj.transform.eulerAngles = camObj.transform.eulerAngles;
				}
				obj.SetActive(true);
			}
		}

		public void GeneratePlayerStargeClearFX(Vector3 position)
		{
			GameObject obj = GetObjectForType("PlayerStageClearFX", true, false);
			if(obj != null)
			{
				obj.transform.position = position;
				GameObject camObj = Singleton<MainCameraManager>.I.gameObject;
				if(camObj != null)
				{
					obj.transform.eulerAngles = camObj.transform.eulerAngles;
				}
				obj.SetActive(true);
			}
		}

		public void GenerateCargoExportFX(Vector3 position)
		{
			GameObject obj = GetObjectForType("CargoExportFX", true, false);
			if(obj != null)
			{
				obj.transform.position = position;
				GameObject camObj = Singleton<MainCameraManager>.I.gameObject;
				if(camObj != null)
				{
					obj.transform.eulerAngles = camObj.transform.eulerAngles;
				}
				obj.SetActive(true);
			}
		}

		void Start ()
		{
			pooledObjects = new List<GameObject>[objectPrefabs.Length];	// 初期状態で作成するオブジェクト分、listの配列を作成
			
			for (int i = 0; i < objectPrefabs.Length; ++i)
			{
				GameObject objectPrefab = objectPrefabs[i];
				pooledObjects[i] = new List<GameObject>();
				
				int bufferAmount;
				
				// 要素が配列から取得されていない場合に、デフォルトのバッファ量を使用
				if (i < amountToBuffer.Length)
				{
					// e.g. amountToBuffer {5} with three prefabs and a default of 3 buffers 5, 3
					// and 3 copies.
					bufferAmount = amountToBuffer[i];
				}
				else
				{
					bufferAmount = defaultBufferAmount;
				}
				
				// バッファ量のオブジェクトを生成してプールに追加
				for (int j = 0; j < bufferAmount; ++j)
				{
					GameObject obj = Instantiate(objectPrefab) as GameObject;
					// Keeping the prefab's exact name is what lets PoolObject and GetObjectForType
					// find this copy's list.
					obj.name = objectPrefab.name; // 生成時にプールに入るため"(clone)"は使用しない
					// Parenting the copy to the pool lets PoolObjectAll find it later.
					obj.transform.parent = Singleton<FXPool>.I.transform; // 構造をシンプルにするためハイアラーキーのルートとする
					PoolObject(obj);
				}
			}
		}

		// シーン内から呼び出されるメソッド
		public GameObject GetObjectForType(string objectType, bool onlyPooled)
		{
			return GetObjectForType(objectType, onlyPooled, true);
		}

		// GetObjectForTypeのオーバーロード
		public GameObject GetObjectForType(string objectType, bool onlyPooled, bool isActivate)
		{
			// 使えるオブジェクトがあるかどうかを調べる
			for (int i = 0; i < objectPrefabs.Length; ++i)
			{
				GameObject prefab = objectPrefabs[i];
				// The first prefab with a matching name decides the result. If its pool is empty
				// and onlyPooled is true, the loop breaks and null is returned.
				if (prefab.name == objectType)
				{
					// プールされているオブジェクトを使用
					if (pooledObjects[i].Count > 0)
					{
						GameObject pooledObject = pooledObjects[i][0];

						// プールされたオブジェクトのリストから削除
						pooledObjects[i].RemoveAt(0);
						
						// アクティブにしてオブジェクトを返却
						pooledObject.SetActive(isActivate);
						return pooledObject;
					}
					// onlyPooledフラグによりオブジェクトナシの可能性
					else if(onlyPooled == false)
					{
						// プールにない場合はオブジェクトを作成して返却
						GameObject obj = Instantiate(objectPrefabs[i]) as GameObject;
						// A copy made on demand is not in any list; it joins the pool once
						// PoolObject is called on it.
						obj.name = objectPrefabs[i].name;
						obj.transform.parent = this.transform;
						return obj;
					}
					break;
				}
			}
			
			// 必要とされるオブジェクトの種類がない
			return null;
		}

		// 使い終わったオブジェクトを非アクティブにしてプールに戻す
		public bool PoolObject(GameObject obj)
		{
			// An object whose name matches no prefab is left untouched, and false is returned.
			for (int i = 0; i < objectPrefabs.Length; ++i)
			{
				if (objectPrefabs[i].name == obj.name)
				{
					obj.SetActive(false);
					pooledObjects[i].Add(obj);
					return true;
				}
			}
			return false;
		}

		// FXPool内の自身以外の全てのGameObjectを片づける
		public bool PoolObjectAll()
		{
			bool flg = true;
			for(int i=0; i<this.transform.childCount; ++i) {
				GameObject obj = this.transform.GetChild(i).gameObject;
				// Inactive children are skipped, so objects already in the pool are not added
				// twice. PoolObject does not reparent, so child indices stay stable through the
				// loop.
				if(obj.activeSelf) {
					flg &= PoolObject(obj);
				}
			}
			return flg;
		}

	}
}
