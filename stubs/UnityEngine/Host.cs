// Stand-in for the Unity engine (UnityEngine): Host, what Unity itself does and no script can (levels, frames, input, assets, reset); used by hosts only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public static void Reset()
		{
			foreach (GameObject g in Engine.objects.ToArray()) if (!g.destroyed && g.tr.par is null) Engine.DestroyNow(g);
			Engine.objects.Clear();
			Engine.comps.Clear();
			Engine.doomed.Clear();
			Engine.timers.Clear();
			Engine.routines.Clear();
			Engine.levels.Clear();
			Engine.resources.Clear();
			Engine.pendingLevel = null;
			Engine.defer = 0;
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Time.deltaTime = Time.time = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Input.mousePosition = Vector3.zero;
			Input.pressed.Clear();
			Input.down.Clear();
			GUI.labels.Clear();
			SetScreen(1024, 768);
			Random.seed = 0;
			PlayerPrefs.Drop();
		}

		// The build index is the order of registration.
		public static void RegisterLevel(string name, Action build) { Engine.levels.Add(new KeyValuePair<string, Action>(name, build)); }

		public static void LoadFirstLevel() { Engine.LoadLevel(Engine.levels[0].Key, false); }

		public static void Step(int frames = 1, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < frames; i++) Engine.Frame(deltaTime);
		}

		// As many frames of deltaTime as make up the seconds.
		public static void Run(float seconds, float deltaTime = 1f / 60f) { Step((int)Math.Ceiling(seconds / deltaTime - 1e-3), deltaTime); }

		public static void SetPointer(Vector3 screenPoint) { Input.mousePosition = screenPoint; }
		public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

		// A GameObject registered here leaves the scene: an asset, not found, sent no messages, not destroyed by loads.
		public static void RegisterResource(string path, Object asset)
		{
			Engine.resources[path] = asset;
			if (asset is GameObject g)
			{
				if (g.tr.par is not null) g.tr.par.children.Remove(g.tr);
				g.tr.par = null;
				Unscene(g);
			}
		}

		static void Unscene(GameObject g)
		{
			g.scene = false;
			Engine.objects.Remove(g);
			foreach (Component c in g.comps) Engine.comps.Remove(c);
			foreach (Transform t in g.tr.children) Unscene(t.go);
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		// OnApplicationQuit to every live script; Unity saves the PlayerPrefs on quitting.
		public static void Quit()
		{
			Engine.SendAwake("OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
