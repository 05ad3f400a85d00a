using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace Example
{
	// The engine's player: starts a run of the game, registers the scene builders, and drives
	// frames, taps, drags, keys and contacts as a phone and Unity would. It holds no game rule:
	// whatever it prints was computed by the game's code.
	public static class Player
	{
		static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		// A fresh run, as a new launch of the app: the engine's world and the game's static state
		// start over, and the saved preferences are read from prefsFile (null: the default file).
		public static void NewRun(string prefsFile)
		{
			ResetStatics(typeof(EngineHost).Assembly);
			EngineHost.Reset(prefsFile);
			ResetStatics(typeof(MetaGame).Assembly);
			ResetStatics(typeof(tk2dUIItem).Assembly);
			Scenes.Register();
		}

		public static void Start()
		{
			EngineHost.Boot(0);
		}

		static void ResetStatics(Assembly assembly)
		{
			foreach (Type type in assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition)
					continue;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsLiteral && !field.IsInitOnly)
						field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				if (type.TypeInitializer != null)
					RunTypeInitializer(type);
			}
		}

		// Runs the static field initializers again, as a new process would (reflection's Invoke
		// of a type initializer does nothing once it has run).
		static void RunTypeInitializer(Type type)
		{
			DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
		}

		// The object a command names: an active one first, else any with that name.
		public static GameObject Find(string name)
		{
			// "/Name": the latest object of that name to come to the scene's top (a glove in flight,
			// while the armed ones sit in their cannons).
			if (name.StartsWith("/"))
				return EngineHost.SceneObjects.LastOrDefault(o => o && o.activeInHierarchy && !o.transform.parent && o.name == name.Substring(1));
			// "Parent/Child": the child of that name (or path) under the object named Parent.
			int slash = name.IndexOf('/');
			if (slash > 0)
			{
				GameObject parent = Find(name.Substring(0, slash));
				Transform child = parent ? parent.transform.Find(name.Substring(slash + 1)) : null;
				return child ? child.gameObject : null;
			}
			// "Name#N": the N-th (from 0) scene object of that name, for cells cloned from one prefab.
			int hash = name.LastIndexOf('#');
			int index;
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), NumberStyles.Integer, Invariant, out index))
				return EngineHost.SceneObjects.Where(o => o && o.name == name.Substring(0, hash)).ElementAtOrDefault(index);
			GameObject active = EngineHost.SceneObjects.FirstOrDefault(o => o && o.name == name && o.activeInHierarchy);
			return active ? active : EngineHost.Find(name);
		}

		// A tap on a tk2dUIItem, or a touch through the game's TouchManager on the object's collider.
		public static bool Tap(string name)
		{
			return Drag(name, 0, 0);
		}

		public static bool Drag(string name, float dx, float dy)
		{
			GameObject target = Find(name);
			if (!target)
				return false;
			tk2dUIItem item = target.GetComponent<tk2dUIItem>();
			if (item && dx == 0 && dy == 0)
			{
				bool tapped = item.SimulateTap();
				EngineHost.Frame();
				return tapped;
			}
			if (item)
			{
				// A drag on a UI item (a scroll area): tk2d's down, the touch moving over four
				// frames, and the release.
				Vector3 at = (tk2dCamera.Instance ? tk2dCamera.Instance.camera : Camera.main).WorldToScreenPoint(target.transform.position);
				for (int i = 0; i <= 5; i++)
				{
					float part = Math.Min(i, 4) / 4f;
					item.SimulateTouch(i == 0 ? TouchPhase.Began : i == 5 ? TouchPhase.Ended : TouchPhase.Moved, new Vector2(at.x + dx * part, at.y + dy * part));
					EngineHost.Frame();
				}
				return true;
			}
			Vector2 position;
			if (!TouchPoint(target, out position))
				return false;
			Vector2 step = new Vector2(dx / 4f, dy / 4f);
			EngineHost.SetTouches(NewTouch(TouchPhase.Began, position, Vector2.zero));
			EngineHost.Frame();
			for (int i = 0; i < 4 && (dx != 0 || dy != 0); i++)
			{
				position += step;
				EngineHost.SetTouches(NewTouch(TouchPhase.Moved, position, step));
				EngineHost.Frame();
			}
			Lift(position);
			return true;
		}

		// A touch held down on the collider of the object named NAME (a paddle) for that much game
		// time, then lifted.
		public static bool Hold(string name, float seconds)
		{
			Vector2 position;
			if (!TouchPoint(Find(name), out position))
				return false;
			EngineHost.SetTouches(NewTouch(TouchPhase.Began, position, Vector2.zero));
			EngineHost.Frame();
			for (float end = Time.time + seconds; Time.time < end; )
			{
				EngineHost.SetTouches(NewTouch(TouchPhase.Stationary, position, Vector2.zero));
				EngineHost.Frame();
			}
			Lift(position);
			return true;
		}

		// The touch's screen point on the object's collider, as the raycasting camera of the
		// TouchManager that sees it first would take it; false when no TouchManager sees it.
		static bool TouchPoint(GameObject target, out Vector2 position)
		{
			Collider collider = target ? target.GetComponent<Collider>() : null;
			Camera camera = collider ? TouchCamera(collider) : null;
			Vector3 point = camera ? camera.WorldToScreenPoint(collider.bounds.center) : Vector3.zero;
			position = new Vector2(point.x, point.y);
			return camera;
		}

		// The finger lifts; a frame later the TouchManager drops the ended touch.
		static void Lift(Vector2 position)
		{
			EngineHost.SetTouches(NewTouch(TouchPhase.Ended, position, Vector2.zero));
			EngineHost.Frame();
			EngineHost.Frame();
		}

		// The raycasting camera of a TouchManager that sees the collider first along its ray, the
		// managers taken from the highest touching layer down, as they take touches.
		static Camera TouchCamera(Collider collider)
		{
			foreach (TouchManager manager in EngineHost.SceneObjects.ToList().SelectMany(o => o.GetComponents<TouchManager>()).OrderByDescending(m => m.TouchingLayer))
			{
				Camera camera = manager.RaycastingCamera;
				if (!camera || !manager.enabled || !manager.gameObject.activeInHierarchy)
					continue;
				RaycastHit hit;
				Ray ray = camera.ScreenPointToRay(camera.WorldToScreenPoint(collider.bounds.center));
				if (Physics.Raycast(ray, out hit, Mathf.Infinity, camera.cullingMask) && hit.collider == collider)
					return camera;
			}
			return null;
		}

		static Touch NewTouch(TouchPhase phase, Vector2 position, Vector2 delta)
		{
			return new Touch { fingerId = 0, phase = phase, position = position, deltaPosition = delta };
		}

		// What `show` prints: the object's active state and what its text, sprite and game
		// components hold.
		public static string Show(string name)
		{
			GameObject o = Find(name);
			if (!o)
				return name + ": not found";
			List<string> parts = new List<string> { name + ": " + (o.activeInHierarchy ? "active" : "inactive") };
			tk2dTextMesh text = o.GetComponent<tk2dTextMesh>();
			if (text)
				parts.Add("text \"" + text.text + "\"");
			tk2dBaseSprite sprite = o.GetComponent<tk2dBaseSprite>();
			if (sprite && sprite.CurrentSprite != null)
				parts.Add("sprite " + sprite.CurrentSprite.name);
			// A garage car, on the object or under it (the car holder): its body and part tiers.
			GarageCar car = o.GetComponent<GarageCar>();
			if (!car)
				car = o.GetComponentInChildren<GarageCar>();
			if (car)
				parts.Add(string.Format(Invariant, "car {0}: body {1}, texture {2}, glove {3}, skid {4}, hidden light {5}, tcore {6}",
					car.name, car.Body.Type, car.Body.Texture, car.Glove.Type, car.Skid.Type, car.HiddenLight.Type, car.TCore.Type));
			// A race car: its health, speed and place on the road.
			CarInfo info = o.GetComponent<CarInfo>();
			if (info)
				parts.Add(string.Format(Invariant, "health {0:0.##}, speed {1:0.#}, at x {2:0.#} z {3:0.#}",
					info.Health, o.GetComponent<CarController>().CurrentSpeed, o.transform.position.x, o.transform.position.z));
			// Its sound: the clip, whether it plays, whether it is muted, and its pitch.
			AudioSource source = o.GetComponent<AudioSource>();
			if (source)
				parts.Add(string.Format(Invariant, "audio {0}, playing {1}, mute {2}, pitch {3:0.##}",
					source.clip ? source.clip.name : "(none)", source.isPlaying, source.mute, source.pitch));
			return string.Join(", ", parts);
		}

		static string Pref(string key)
		{
			if (!PlayerPrefs.HasKey(key))
				return key + ": (none)";
			string s = PlayerPrefs.GetString(key, "\0");
			if (s != "\0")
				return key + " = " + s;
			int i = PlayerPrefs.GetInt(key, int.MinValue);
			if (i != int.MinValue)
				return key + " = " + i;
			return key + " = " + PlayerPrefs.GetFloat(key).ToString(Invariant);
		}

		static void SetPref(string key, string value)
		{
			int i;
			float f;
			if (int.TryParse(value, NumberStyles.Integer, Invariant, out i))
				PlayerPrefs.SetInt(key, i);
			else if (float.TryParse(value, NumberStyles.Float, Invariant, out f))
				PlayerPrefs.SetFloat(key, f);
			else
				PlayerPrefs.SetString(key, value);
		}

		// Plays a script, one command a line (see README.md), printing what it asks for. The game
		// boots at the first command that is not `pref`, so saved preferences set first are read at
		// launch as on a phone.
		public static void Run(TextReader script, TextWriter output)
		{
			string line;
			bool booted = false, paused = false;
			while ((line = script.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
					continue;
				if (!booted && words[0] != "pref")
				{
					Start();
					booted = true;
				}
				string rest = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
				switch (words[0])
				{
					case "frames": EngineHost.Frames(int.Parse(words[1], Invariant)); break;
					case "wait": EngineHost.Wait(float.Parse(words[1], Invariant)); break;
					case "tap":
						if (!Tap(rest))
							output.WriteLine("tap " + rest + ": nothing to tap");
						break;
					case "drag":
						if (!Drag(words[1], float.Parse(words[2], Invariant), float.Parse(words[3], Invariant)))
							output.WriteLine("drag " + words[1] + ": nothing to touch");
						break;
					case "hold":
						if (!Hold(words[1], float.Parse(words[2], Invariant)))
							output.WriteLine("hold " + words[1] + ": nothing to touch");
						break;
					case "key":
						EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
						EngineHost.Frames(2);
						break;
					case "contact":
						if (!Find(words[1]) || !Find(words[2]))
							output.WriteLine("contact " + rest + ": not found");
						else
							EngineHost.Contact(Find(words[1]), Find(words[2]));
						EngineHost.Frame();
						break;
					case "pause": EngineHost.Pause(true); paused = true; break;
					case "resume":
						// A phone sends a resume only after a pause.
						if (!paused)
						{
							output.WriteLine("resume: not paused");
							break;
						}
						EngineHost.Pause(false);
						EngineHost.Frame();
						paused = false;
						break;
					case "pref": SetPref(words[1], string.Join(" ", words.Skip(2))); break;
					case "show": output.WriteLine(Show(rest)); break;
					case "print": output.WriteLine(Pref(rest)); break;
					case "quit": EngineHost.Quit(); return;
					default: output.WriteLine("unknown command: " + line); break;
				}
			}
		}
	}
}
