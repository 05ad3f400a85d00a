using System;
using System.Reflection;
using UnityEngine;

namespace Example
{
	// The scenes as the engine would load them: the objects each holds, with the components the
	// game's code expects and their fields set. Art is left out: sprites and meshes are blank.
	public static partial class Scenes
	{
		public static void Register()
		{
			EngineHost.RegisterScene(0, "Boot", BuildBoot);
			EngineHost.RegisterScene(1, "Loading", BuildLoading);
			EngineHost.RegisterScene(2, "Garage", BuildGarage);
			RegisterRaces();
		}

		public static GameObject Obj(string name, GameObject parent = null, bool active = true)
		{
			GameObject o = new GameObject(name);
			if (parent)
				o.transform.parent = parent.transform;
			if (!active)
				o.SetActive(false);
			return o;
		}

		public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
		{
			return Obj(name, parent, active).AddComponent<T>();
		}

		// Sets a serialized field that the game keeps private, as the scene file would.
		public static void Set(object target, string field, object value)
		{
			Type type = target.GetType();
			FieldInfo info = null;
			for (; info == null && type != null; type = type.BaseType)
				info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			info.SetValue(target, value);
		}

		static void BuildBoot()
		{
			Add<GoToLoadingScene>("GoToLoadingScene");
			Services();
		}

		static void BuildLoading()
		{
			LoadingMenuManager menu = Add<LoadingMenuManager>("LoadingMenu");
			menu.LanguageAsset = Resources.Load<LanguageData>("CustomAssets/LanguageData");
			menu.Logo = Add<tk2dSprite>("Logo", menu.gameObject);
			GameObject background = Obj("BackGround", menu.gameObject);
			background.AddComponent<tk2dSprite>();
			menu.BackGround = background.AddComponent<tk2dUIItem>();
			menu.LoadingText = Add<tk2dTextMesh>("LoadingText", menu.gameObject);
			menu.LoadingAnimatedSprites = new[] { Obj("LoadingWheel", menu.gameObject) };
			menu.LanguageSelectorParent = Obj("LanguageSelector", menu.gameObject, false);
			menu.EnglishBTN = Add<tk2dUIItem>("EnglishBTN", menu.LanguageSelectorParent);
			menu.ArabicBTN = Add<tk2dUIItem>("ArabicBTN", menu.LanguageSelectorParent);
		}
	}
}
