/**
 * rSceneManager.cs
 */

using System;
using System.Collections.Generic;


namespace Alvanix.rLib
{
	/**
	 * シーン管理クラス
	 */
	public class rSceneManager
	{
		// フォーカスされてるシーン
		private rIScene _currentScene;
	
		// シーンファクトリ
		public rISceneFactory sceneFactory {
			private get;
			set;
		}
	
		// 現在シーン番号
		public int currentSceneNo {
			get;
			private set;
		}
		
		// 前回シーン番号
		public int prevSceneNo {
			get;
			private set;
		}
		
		// シーンリセット
		public void ResetScene(int sno, rIScene scene)
		{
			// Swaps the current scene without calling Load or Unload and leaves prevSceneNo and
			// the stack unchanged.
			currentSceneNo = sno;
			_currentScene = scene;
		}
		
		
		// シーンの遷移
		public bool JumpScene(int sceneNo)
		{
			return JumpScene(sceneNo, null);
		}
		/// <summary>
		/// Creates and loads the new scene before unloading the old one, so both exist briefly. The
		/// backup stack is left untouched.
		/// </summary>
		public bool JumpScene(int sceneNo, object data)
		{
			// Without a factory nothing changes, yet the method still returns true.
			if (sceneFactory != null) {
				rIScene old = _currentScene;
				_currentScene = sceneFactory.Create(sceneNo);
				prevSceneNo = currentSceneNo;
				currentSceneNo = sceneNo;
				if (_currentScene != null) {
					_currentScene.Load(data);
				}
				if (old != null) {
					old.Unload();
				}
			}
			return true;
		}
		
		
		// シーンコール
		public bool CallScene(int sceneNo)
		{
			return CallScene(sceneNo, null);
		}
		public bool CallScene(int sceneNo, object data)
		{
			if (sceneFactory != null) {
				// バックアップ
				rStackData backup = new rStackData();
				// With no data given, the current scene's own Backup result is stored so
				// ReturnScene can hand it back to Load. Given data is stored as it is and also
				// passed to the new scene.
				if ((data == null) && (_currentScene != null)) {
					backup.data = _currentScene.Backup();
				}
				else {
					backup.data = data;
				}
				backup.sceneNo = currentSceneNo;
				_sceneBackupStack.Push(backup);
				
				// シーン移動
				rIScene old = _currentScene;
				_currentScene = sceneFactory.Create(sceneNo);
				prevSceneNo = currentSceneNo;
				currentSceneNo = sceneNo;
				if (_currentScene != null) {
					_currentScene.Load(data);
				}
				if (old != null) {
					old.Unload();
				}
			}
			return true;
		}
		
		
		/// <summary>
		/// Discards the newest stack entry without switching scenes; returns false only on an empty
		/// stack.
		/// </summary>
		public bool PopScene()
		{
			bool ret = false;
			if (0 < _sceneBackupStack.Count) {
				_sceneBackupStack.Pop();
				ret = true;
			}
			return ret;
		}

		
		// 戻りシーン番号を取得
		public int GetReturnSceneNo()
		{
			// -1 means either no factory or an empty stack.
			if (sceneFactory == null) {
				return -1;
			}
			if (_sceneBackupStack.Count <= 0) {
				return -1;
			}
			return _sceneBackupStack.Peek().sceneNo;
		}
		
		
		
		// スタックシーン伏帰
		public bool ReturnScene()
		{
			if (sceneFactory == null) {
				return false;
			}
			if (_sceneBackupStack.Count <= 0) {
				return false;
			}
			rIScene old = _currentScene;
			// The earlier scene is recreated through the factory rather than reused, and the
			// stored data is passed to its Load.
			rStackData backup = _sceneBackupStack.Pop();
			_currentScene = sceneFactory.Create(backup.sceneNo);
			prevSceneNo = currentSceneNo;
			currentSceneNo = backup.sceneNo;
			if (_currentScene != null) {
				_currentScene.Load(backup.data);
			}
			if (old != null) {
				old.Unload();
			}
			return true;
		}
		
		
		// クリア
		public void Clear()
		{
			// Empties only the stack; the current scene keeps running.
			_sceneBackupStack.Clear();
		}
		
		
		// スタックされてるシーン数
		public int sceneStackNum {
			get { return _sceneBackupStack.Count; }
		}
		
		// スタックシーンで戻れるか
		public bool hasReturnScene {
			get { return (0 < _sceneBackupStack.Count); }
		}
	
		// poseフラグ
		public bool Pause()
		{
			// Returns true when there is no current scene, and otherwise returns the scene's own
			// result.
			bool ret = true;
			if (_currentScene != null) {
				ret = _currentScene.Puase();
			}
			return ret;
		}
		
		// restartフラグ
		public bool Restart()
		{
			bool ret = true;
			if (_currentScene != null) {
				ret = _currentScene.Restart();
			}
			return ret;
		}

		// Update
		public void Update(float delta)
		{
			if (_currentScene != null) {
				_currentScene.Update(delta);
			}
		}
		
		// Render
		public void Render()
		{
			if (_currentScene != null) {
				_currentScene.Render();
			}
		}
		

		// シーンバックアップスタック
		private Stack<rStackData> _sceneBackupStack = new Stack<rStackData>(4);
		/// <summary>
		/// As a struct it is copied on each push and pop.
		/// </summary>
		struct rStackData
		{
			public int    sceneNo;
			public object data;
		}
		
	}
}
