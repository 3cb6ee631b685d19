/*
 * Keeps one persistent layer registry. On Awake it maps each non-empty entry of LayerNames to its
 * array index, then applies the per-pair collision flags from layerCollision to Unity's 3D and 2D
 * physics. The name lookups, reverse lookups and mask-name helpers all read that Layer dictionary,
 * so they need Awake to have built it first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;				// using下記のスクリプト.Keysを対象にする場合に記載

namespace zenvitra
{
	public class LayerManager : MonoBehaviour
	{
		private const int DefaultLayerLength	= 8;
		private static LayerManager instance;
		
		//--- Built-in layer定義. Editor拡張時に展開する ---
		[HideInInspector]
		public Dictionary<string, int> Layer;

		// 衝突判定用のサブクラスとインスタンス.
		// scriptファイルは各サブクラスごとに作成すると見やすい
		[HideInInspector]
		public LayerCollision[]	layerCollision;

		// 衝突判定用の参照・有効番号・アコーディオン開閉フラグ変数.  
		[HideInInspector]
		public bool LayerNameFoldOut		= false;
		[HideInInspector]
		public int	SelectIndex			= 0;

		[HideInInspector]
		public bool LayerCollisionFoldOut;
		[HideInInspector]
		public bool IsCollisionInitialized;
		
		[SerializeField]
		private bool isUsePhysics = true;
		[SerializeField]
		private bool isUsePhysics2D = true;
		
		// 衝突判定用のサブクラス. 
		// Hierarchy上のオブジェクトPropertyとして表示するための宣言 
		[System.Serializable]
		public class LayerCollision
		{
			public bool[] targetLayer; // Inspector上に表示する bool型配列
		}

		[HideInInspector]
		public int LayerLength = DefaultLayerLength;
		/// <summary>
		/// An entry's position in this array is its layer number; empty strings mark unused layers
		/// and are skipped everywhere.
		/// </summary>
		[HideInInspector]
		public string[] LayerNames = new string[] {
			"Default",
			"TransparentFX",
			"Ignore Raycast",
			"",
			"Water",
			"UI",
			"",
			"",
		};
		
		void Awake()
		{
			if( this != I ) {
				Debug.Log("LayerManager.cs Awake() : LayerManager is already instantiated.");
				Destroy( this.gameObject );
				return;
			}
			DontDestroyOnLoad( this.gameObject );

			setLayerDictionary();
			setLayerCollision();	// 衝突判定の初期化
		}

		// レイヤー用の静的Dictionaryを作る
		void setLayerDictionary()
		{
			Layer = new Dictionary<string, int>();	// インスタンスを作成

			// A duplicate name throws ArgumentException, which ends the loop, so names after the
			// duplicate are not registered; an entry past index 31 ends it the same way.
			try {
				// Dictionaryのキーに string, 値に int型をいれる
				for (int i = 0; i < LayerNames.Length; i++)
				{
					// ビルトイン定義は31個までなので、それ以上そこまではエラー
					if (i > 31)
					{
						throw new System.IndexOutOfRangeException();
					}
					
					// LayerNames が 未定義の場合はスキップするように処理
					if (LayerNames[i] == string.Empty)
					{
						continue;
					}
					// この処理も重いので同名の登録を回避しつつ LayerNames と 等しいことが確実なのでここで処理.
					Layer.Add(LayerNames[i], i);
				}
			}
			catch (System.ArgumentException e)
			{
				// 同名のDictionary参照を回避するため例外処理
				Debug.LogError(e.Message);
			}
			catch (System.IndexOutOfRangeException e)
			{
				Debug.LogError(e.Message);
			}
		}
		
		
		// 衝突判定のセットアップ。 Awakeで実行する。
		void setLayerCollision()
		{
			// Each pair of named layers is visited once, and j starts at i, so a layer is also
			// paired with itself. A true flag makes physics ignore collisions between the pair.
			// The flag index is reversed: with 8 names, i = 0 and j = 4 read
			// layerCollision[0].targetLayer[3]. layerCollision needs an entry for every named
			// index, and each of those arrays must be at least LayerNames.Length long.
			for(int i=0; i < LayerNames.Length; i++)
			{
				// 未定義ネームはスキップ
				if( LayerNames[i] == string.Empty ){
					continue;
				}
				
				for (int j = i; j < LayerNames.Length; j++)
				{
					// 未定義ネームはスキップ
					if( LayerNames[j] == string.Empty )
					{
						continue;
					}
					
					if (isUsePhysics)
					{
						Physics.IgnoreLayerCollision(
							getLayerIndex(LayerNames[i]),
							getLayerIndex(LayerNames[j]),
							layerCollision[i].targetLayer[LayerNames.Length-j-1]
						);
					}
					
					if (isUsePhysics2D)
					{
						Physics2D.IgnoreLayerCollision(
							getLayerIndex(LayerNames[i]),
							getLayerIndex(LayerNames[j]),
							layerCollision[i].targetLayer[LayerNames.Length-j-1]
						);
					}
				}
			}
		}
		
		public int getLayerIndex(string layerName)
		{
			// Unknown names are logged and give -1.
			if( Layer.ContainsKey(layerName) ) {
				return Layer[layerName];
			} else {
				Debug.LogError("LayerManager.cs getLayerIndex() : Not found "+layerName+" in layers.");
				return -1;
			}
		}

		public string getLayerName(int index)
		{
			if( Layer.ContainsValue(index) ) {
				// Values are distinct array indices, so the first match is the only one.
				return Layer.FirstOrDefault(x => x.Value == index).Key;
			}
			Debug.LogError("LayerManager.cs getLayerName() : Layer dictionary does not contain value "+index+".");
			return null;
		}

		public string getLayerMaskName( string layerName )
		{
			return getLayerMaskName( getLayerIndex(layerName) );
		}
		public string getLayerMaskName( int index )
		{
			// Reads Unity's own layer table rather than the dictionary; an unnamed layer yields
			// null.
			string name = LayerMask.LayerToName( index );
			
			if( name == string.Empty ) {
				return null;
			}
			return name;
		}

		public static LayerManager I
		{
			get {
				// Searches the scene on access while no instance is cached, and returns null after
				// logging when none exists.
				if (instance == null)
				{
					instance = (LayerManager) FindObjectOfType (typeof(LayerManager));
					if (instance == null)
					{
						Debug.LogError ("LayerManager.cs I : LayerManager doesn't exist in Scene:" + Application.loadedLevelName + ".");
					}
				}
				return instance;
			}
		}
	}

}
