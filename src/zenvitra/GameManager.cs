/*
 * Holds game-wide state in one persistent object. This covers the in-game or out-of-game state,
 * the current stage's score and exported cargo count, and per-stage settings from the inspector
 * selected by mStageNumger. It also fixes the frame rate at 60 and keeps the screen awake.
 * Coroutines switch between title and main music after a 0.5 second delay.
 */
using UnityEngine;
using System.Collections;

namespace zenvitra
{
	public class GameManager : Singleton<GameManager>
	{
		public enum GAME_STATE
		{
			OUT_GAME,
			IN_GAME,
			INVALID
		};
		
		/// <summary>
		/// Index into StagesInfo; the current-stage getters return null or 0 when it lies outside
		/// the array.
		/// </summary>
		public int mStageNumger = 0;
		
		[SerializeField] private GAME_STATE mGameState = GAME_STATE.OUT_GAME;
		
		
		/// <summary>
		/// Both stage counters only grow until initScore clears them.
		/// </summary>
		private float mStageScore = 0.0f; // ステージ内のスコア
		private int mExportedCargos = 0; // ステージ内の積み荷をエキスポートしたカウント
		
		
		[SerializeField] [Header("ステージ情報")]
		private cStageInfo[]	StagesInfo = new cStageInfo[3];
		
		/// <summary>
		/// Serializable so that each stage's prefab, score rates, cargo material and export
		/// gradient can be set per element in the inspector.
		/// </summary>
		[System.Serializable]
		private class cStageInfo
		{
			public GameObject StagePrefab;
			public float TimeScoreRate;
			public float CargoScoreRate;
			public Material CargoMaterial;
			public Gradient CargoExportFX;
			
			private cStageInfo()
			{
				StagePrefab = null;
				TimeScoreRate = 0.0f;
				CargoScoreRate = 0.0f;
				CargoMaterial = null;
				CargoExportFX = null;
			}
		};
		
		void Awake() {
			// 既に存在しているシングルトンのインスタンスを削除する
			if (this != Singleton<GameManager>.I) {
				// A copy that is not Singleton<GameManager>.I removes itself, so the first
				// instance is the one kept across scene loads.
				Debug.Log("GameManager.cs Awake() : GameManager is already instantiated.");
				Destroy(this.gameObject);
				return;
			}
			DontDestroyOnLoad(this.gameObject);
			Application.targetFrameRate = 60;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		void Update() {
		}
		
		public void addScore(float score)
		{
			mStageScore += score;
		}
		
		public float getScore(){
			return mStageScore;
		}
		
		public void addExportCargo()
		{
			mExportedCargos++;
		}
		
		public int getExportCargos(){
			return mExportedCargos;
		}
		
		public void initScore(){
			mStageScore = 0.0f;
			mExportedCargos = 0;
		}
		
		// ゲームBGM再生フラグ
		public void setPlayGameBGM(){
			// After 0.5 s the title music is stopped and the main music starts from its first
			// sample.
			StartCoroutine(playGameBGM());
		}
		IEnumerator playGameBGM()
		{
			yield return new WaitForSeconds(0.5f);
			
			Sound.BGM.Stop(Sound.BGMList.TITLE_BGM);
			Sound.BGM.PlayWithSamples(Sound.BGMList.MAIN_BGM, 0);
		}
		
		// ゲームBGMをフェードアウトされるフラグ
		public void setFadeOutGameBGM(){
			Sound.BGM.FadeOut(Sound.BGMList.MAIN_BGM, -1);
		}
		
		// タイトルBGM再生フラグ
		public void setPlayTitleBGM(){
			// Mirrors setPlayGameBGM: after 0.5 s the main music stops and the title music plays.
			StartCoroutine(playTitleBGM());
		}
		IEnumerator playTitleBGM()
		{
			yield return new WaitForSeconds(0.5f);
			
			Sound.BGM.Stop(Sound.BGMList.MAIN_BGM);
			Sound.BGM.Play(Sound.BGMList.TITLE_BGM);
		}
		// タイトルBGMをフェードアウトされるフラグ
		public void setFadeOutTitleBGM(){
			Sound.BGM.FadeOut(Sound.BGMList.TITLE_BGM, -1);
		}
		
		public void setGameState(GAME_STATE state){
			mGameState = state;
		}
		
		/// <summary>
		/// Returns how many stages are configured, not the current stage index.
		/// </summary>
		public int getStageNum(){
			return StagesInfo.Length;
		}
		
		public GameObject getCurrentStagePrefab(){
			if(mStageNumger >= 0 && mStageNumger < StagesInfo.Length) {
				return StagesInfo[mStageNumger].StagePrefab;
			}else {
				return null;
			}
		}
		
		public GameObject getStagePrefab(int stageNum){
			if(stageNum >= 0 && stageNum < StagesInfo.Length) {
				return StagesInfo[stageNum].StagePrefab;
			}else {
				return null;
			}
		}
		
		public float getCurrentStageTimeScoreRate(){
			if(mStageNumger >= 0 && mStageNumger < StagesInfo.Length) {
				return StagesInfo[mStageNumger].TimeScoreRate;
			}else {
				return 0.0f;
			}
		}
		public float getCurrentStageCargoScoreRate(){
			if(mStageNumger >= 0 && mStageNumger < StagesInfo.Length) {
				return StagesInfo[mStageNumger].CargoScoreRate;
			}else {
				return 0.0f;
			}
		}
		public Material getCurrentStageCargoMaterial(){
			if(mStageNumger >= 0 && mStageNumger < StagesInfo.Length) {
				return StagesInfo[mStageNumger].CargoMaterial;
			}else {
				return null;
			}
		}
		public Gradient getCurrentStageCargoExportFX(){
			if(mStageNumger >= 0 && mStageNumger < StagesInfo.Length) {
				return StagesInfo[mStageNumger].CargoExportFX;
			}else {
				return null;
			}
		}
		
		public GAME_STATE getGameState(){
			return mGameState;
		}
	}
}
