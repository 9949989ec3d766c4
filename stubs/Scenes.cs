// Stand-in for the Unity project's scene and prefab files, which are not in the source: each scene is
// one object holding the scene's script, and each object field that the scene leaves unset gets an
// object of its own, named after the field, with that component.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	static Dictionary<string, GameObject> prefabs;

	// For each message whose button lies on an object that the scripts show and hide, that object's name.
	public static readonly Dictionary<string, string> ButtonHolders = new Dictionary<string, string>
	{
		["OnPlayClick"] = "StartBtn", ["OnNewBtnClick"] = "NewObject", ["OnLoadBtnClick"] = "LoadObject", ["preButton"] = "preBtn", ["nextButton"] = "nextBtn",
		["StartGame"] = "StartCon", ["reStartGame"] = "Over", ["OverQuit"] = "Over", ["fanPause"] = "puaseGameObject", ["puaseFanHui"] = "puaseGameObject", ["opneArchive"] = "puaseGameObject",
	};

	public static void Build(string scene)
	{
		GameObject root = new GameObject(scene);
		switch (scene)
		{
		case "Main":
			root.AddComponent<AudioSource>();
			MainSceneScript main = root.AddComponent<MainSceneScript>();
			Wire(main);
			main.NewObject.transform.parent = main.LoadObject.transform.parent = main.StartObject.transform;
			break;
		case "Loading":
			Wire(root.AddComponent<LoadingScript>());
			break;
		case "Help":
			Wire(root.AddComponent<HelpScript>());
			break;
		case "game":
			root.tag = "GameBoard";
			root.AddComponent<AudioSource>();
			Game game = root.AddComponent<Game>();
			Wire(game);
			game.boardAn.position = new Vector3(60f, 200f);
			game.remaText.gameObject.AddComponent<RemaScript>();
			ShopScript shop = game.Shop.AddComponent<ShopScript>();
			shop.GameMain = root;
			Wire(shop);
			NeiGou neiGou = game.NeiGou.AddComponent<NeiGou>();
			neiGou.GameMain = root;
			Wire(neiGou);
			game.Over.AddComponent<GameOverScript>();
			game.overLvText.transform.parent = game.overZhanCheText.transform.parent = game.overShiRenText.transform.parent = game.Over.transform;
			foreach (GameObject panel in new[] { game.Shop, game.NeiGou, game.Over, game.puaseGameObject, game.shengjiGameObject }) panel.SetActive(false);
			foreach (tk2dUIToggleButton toggle in new[] { game.zhanche, game.killsr, game.pauseButton }) toggle.IsOn = true;
			break;
		case "Tutorial":
			root.AddComponent<tk2dSprite>();
			root.AddComponent<TestSprite>();
			root.AddComponent<tk2dSpriteAnimator>();
			root.AddComponent<TutorialAnimController>();
			new GameObject("Effect").AddComponent<EfftScript>();
			break;
		}
	}

	static void Wire(Component script)
	{
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) || field.GetValue(script) != null) continue;
			GameObject go = new GameObject(field.Name);
			go.transform.parent = script.transform;
			if (type == typeof(GameObject)) field.SetValue(script, go);
			else if (type == typeof(Transform)) field.SetValue(script, go.transform);
			else
			{
				Component c = go.AddComponent(type);
				field.SetValue(script, c);
				Wire(c);
			}
		}
	}

	// "Prefabs/item/pre_<name>" for each tile type, and "Prefabs/Anim/AnimatedSprite".
	public static GameObject Prefab(string path)
	{
		if (prefabs == null)
		{
			prefabs = new Dictionary<string, GameObject>();
			foreach (CellType type in Enum.GetValues(typeof(CellType)))
			{
				if (type <= CellType.CELL_TYPE_NONE) continue;
				GameObject tile = MakePrefab("Prefabs/item/pre_" + type.ToString().Substring(10).ToLower());
				tile.tag = "gameobj";
				tile.AddComponent<tk2dSprite>();
				tile.AddComponent<Cell>().Type = type;
			}
			MakePrefab("Prefabs/Anim/AnimatedSprite").AddComponent<tk2dSpriteAnimator>();
		}
		// A path with no built prefab throws KeyNotFoundException here, while Unity's
		// Resources.Load gives null for a missing asset.
		return prefabs[path];
	}

	static GameObject MakePrefab(string path)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		// Taken out of Engine.Objects, so the prefab gets no frame calls and no tag search finds
		// it, as a Unity prefab asset is not in a scene.
		Engine.Objects.Remove(go);
		return prefabs[path] = go;
	}
}
