// The levels' placed triggers with what they drive (most beside the way the rules' parts lie), the level art and the cameras' effects,
// and the pack sync components on the objects dressed from the packs (their Start syncs in package mode only), as the scenes and prefabs held them.
using UnityEngine;

public static partial class PlayerBoot
{
	const string PcModels = "Assets/Resources/Data/Common/Model/FBX_Model/Char/";
	// The jobs' bodies and base arms as the PC pack holds them (PcPackLoader's common data): body folder, body model, arm folder, arm model, arm material.
	static readonly string[][] s_packed = {
		new[] { "PC/Cat/", "Player_Cat", "Item/PC/Cat/", "Player_Cat_Weapon000", "Player_Cat_Weapon000" },
		new[] { "PC/chipmunk/", "Player_Chipmunk", "Item/PC/Chipmunk/", "Player_Chipmunk_Weapon000", "Player_Chipmunk_Weapon000" },
		new[] { "PC/Bear/", "Player_Bear", "Item/PC/Bear/", "Play_bear_weapon000", "Player_bear_weapon000" } };

	// A scene's level parts, once its boot objects are in: a town or a level (a scene main that moves a PC) has its art, the prefabs their pack syncs.
	static void Levels(string name)
	{
		PickingMovableSceneMain main = Object.FindObjectOfType<PickingMovableSceneMain>();
		if (main == null) return;
		Dressed(name == "06_Arena" ? "Arena/ui_arena" : name == "Jalvizo_chapter4_tutorial" ? "Tutorial/ui_tutorial" : "Mission/ui_mission");
		Art(main, name);
		GameUIManager ui = Object.FindObjectOfType<GameUIManager>();	// the talk balloon the level's characters speak in
		Set(ui, "m_talkBaloon_filePath", Balloon("Prefabs/UI/Common/TalkBaloon"));
		switch (name)
		{
		case "201":	// Forest Path: the hero's warning on the forest's edge
			Set(Trigger<HeroTalkBoxtTrigger>(main, "HeroTalkTrigger", new Vector3(2f, 0f, -6f)), "m_String_IDs", new int[] { 2, 3 });
			break;
		case "104":	// Lord Hill: rocks fall from the hill's side
			ObstacleTransformer rocks = Placed(main.gameObject, "FallingRocks", new Vector3(4f, 5f, -9f)).AddComponent<ObstacleTransformer>();
			for (int i = 0; i < 3; i++) Placed(rocks.gameObject, "Rock" + i, new Vector3(3f + i, 5f, -9f)).AddComponent<FreeFaller>().gameObject.AddComponent<MeshRenderer>().gameObject.SetActive(true);
			rocks.gameObject.SetActive(true);
			Set(Trigger<ObstacleTransformTrigger>(main, "RockTrigger", new Vector3(4f, 0f, -6f)), "m_TargetTrans", rocks);
			break;
		case "105":	// Dug Field: a zeppelin drops two plain pigs where the field is dug
			Set(Trigger<DropshipTrigger>(main, "DropshipTrigger", new Vector3(6f, 0f, -6f)), "m_dropShip", Zeppelin(main));
			break;
		case "106":	// Merchant Road: the merchant calls for help as the PC comes near
			NpcInfo merchant = GameObject.Find("Merchant").GetComponent<NpcInfo>();
			Set(merchant, "m_arrString_ID", new int[] { 4, 5 });
			TalkBoxInfo talk = new TalkBoxInfo();
			talk.m_talker = merchant;
			TalkBoxTrigger calls = Trigger<TalkBoxTrigger>(main, "TalkTrigger", new Vector3(5f, 0f, 2f));
			Set(calls, "m_talkers", new BaseCharInfo[] { merchant });
			Set(calls, "m_talkingInfos", new TalkBoxInfo[] { talk });
			Set(calls, "m_random", false);
			break;
		case "107":	// Hidden Shrine: a fire trap on the shrine's side path, its camera looking back at the hero; the shrine's swirl on the camera
			TrapTrigger trap = Trigger<TrapTrigger>(main, "FireTrapTrigger", new Vector3(5f, 0f, -8f), false);
			GameObject fire = Placed(trap.gameObject, "FireTrap", new Vector3(5f, 0f, -8f));
			GameObject flame = Placed(fire, "Flame", new Vector3(5f, 0.5f, -8f));	// its flames: particles that keep their effect while they are drawn
			flame.AddComponent<ParticleEmitter>();
			flame.AddComponent<ParticleRenderer>();
			flame.AddComponent<ComplexParticleEffect>();
			flame.SetActive(true);
			Placed(fire, "FlameLight", new Vector3(5f, 1f, -8f)).AddComponent<Light>().gameObject.SetActive(true);
			Set(trap, "m_Trap", fire.AddComponent<FireTrap>());
			fire.SetActive(true);
			EndCutscene(trap.gameObject);
			trap.gameObject.SetActive(true);
			Camera.main.gameObject.AddComponent<VortexEffect>().shader = Shader.Find("Hidden/Twirt");
			break;
		case "102":	// Stone Gate: a gate on the left slams shut and pigs burst out behind it
			ObstacleAniTrapTrigger ambush = Trigger<ObstacleAniTrapTrigger>(main, "AmbushTrigger", new Vector3(5f, 0f, -5f), false);
			Animation gate = Placed(main.gameObject, "AmbushGate", new Vector3(5f, 0f, -7f)).AddComponent<Animation>();
			foreach (string clip in new string[] { "running", "releasing" }) gate.AddClip(new AnimationClip(), clip);
			gate.gameObject.SetActive(true);
			Set(ambush, "m_animatedObstacle", new Animation[] { gate });
			NpcPopInfo[] pops = new NpcPopInfo[2];
			for (int i = 0; i < pops.Length; i++)
			{
				pops[i] = new NpcPopInfo();
				pops[i].m_npcID = 1;
				pops[i].m_paramID = 1;
				pops[i].m_popTransform = Point(main.gameObject, "AmbushPos" + i, new Vector3(4f + i * 2f, 0f, -10f));
			}
			Set(ambush, "m_popInfomations", pops);
			ambush.gameObject.SetActive(true);
			break;
		case "Jalvizo_chapter4_tutorial":	// the tutorial's story, told in old tones
			Camera.main.gameObject.AddComponent<SepiaToneEffect>().shader = Shader.Find("Hidden/Sepiatone Effect");
			break;
		}
	}

	// A contact trigger across a stretch of the level: a hidden box that the PC walking into fires, on at once unless asked.
	static T Trigger<T>(PickingMovableSceneMain main, string name, Vector3 at, bool on = true) where T : BaseTrigger
	{
		GameObject go = Placed(main.gameObject, name, at);
		go.transform.localScale = new Vector3(2f, 2f, 2f);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<Collider>();
		T trigger = go.AddComponent<T>();
		if (on) go.SetActive(true);
		return trigger;
	}

	// The dug field's zeppelin: it sails from beyond the field to over the trigger's side, drops its two pigs one by one, and sails off.
	static EnemyDropZeppelin Zeppelin(PickingMovableSceneMain main)
	{
		GameObject go = Placed(main.gameObject, "Zeppelin", new Vector3(-10f, 8f, -12f));
		EnemyDropZeppelin ship = go.AddComponent<EnemyDropZeppelin>();
		Set(ship, "m_paths", new Transform[] { Point(go, "Path0", go.transform.position), Point(go, "Path1", new Vector3(6f, 3f, -8f)) });
		Set(ship, "m_afterPaths", new Transform[] { Point(go, "After0", new Vector3(6f, 3f, -8f)), Point(go, "After1", new Vector3(30f, 3f, -8f)) });
		Set(ship, "m_movingTime", 3f);
		System.Collections.Generic.List<BaseCharInfo> pigs = new System.Collections.Generic.List<BaseCharInfo>();
		System.Collections.Generic.List<Transform> lands = new System.Collections.Generic.List<Transform>();
		for (int i = 0; i < 2; i++)
		{
			pigs.Add(Npc<NpcInfo>(Placed(go, "DropPig" + i, go.transform.position), 1, Char_Identity.Mob));
			lands.Add(Point(main.gameObject, "DropPos" + i, new Vector3(5f + i * 2f, 0f, -9f)));
		}
		Set(ship, "m_dropCharacters", pigs);
		Set(ship, "m_dropTransforms", lands);
		go.SetActive(true);
		return ship;
	}

	// The talk balloon's prefab: its bubble, a toggle with its text, drawn over the speaker.
	static string Balloon(string path)
	{
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab.GetComponent<TalkBaloon>() != null) return path;
		UIStateToggleBtn bubble = (UIStateToggleBtn)Child(prefab, "Bubble", typeof(UIStateToggleBtn), true);
		if (bubble.renderer == null) bubble.gameObject.AddComponent<MeshRenderer>();
		if (bubble.spriteText.renderer == null) bubble.spriteText.gameObject.AddComponent<MeshRenderer>();
		prefab.AddComponent<TalkBaloon>();
		return path;
	}

	// The level's art: its ground (walkable, walled at its edges) lit by the level's light probes, the sky rolling, its props (batched as one, and with their torches shown only
	// near the PC), a glow in two alphas, the water and the windmill of the town; the camera's post pass; the effect manager's animated effects.
	static void Art(PickingMovableSceneMain main, string name)
	{
		Camera.main.gameObject.AddComponent<AMO_PostProcess_Base>().postMaterial = new Material(Shader.Find("AMO/PostProcess"));
		GameObject sky = Placed(main.gameObject, "Sky", Vector3.zero);
		sky.AddComponent<MeshRenderer>();
		Set(sky.AddComponent<SkyRoller>(), "m_rotateAanglePreSecond", 0.5f);
		sky.SetActive(true);
		if (main is TownSceneMain)
		{
			GameObject water = Placed(main.gameObject, "Pond", new Vector3(-6f, 0f, 8f));
			water.AddComponent<MeshRenderer>().material = Textured("Water", "_MainTex", "_PatTex", "_BumpMap");
			water.AddComponent<AMO_Water>().water1Velocity = new Vector2(0.01f, 0f);
			water.AddComponent<AudioSource>().loop = true;	// the pond's murmur, from the shared pack
			Set(water.AddComponent<BaseSoundSync>(), "m_resourceName", "Assets/Resources/Sound/Effect/Water.wav");
			water.SetActive(true);
			GameObject mill = Placed(main.gameObject, "Windmill", new Vector3(8f, 0f, 10f));
			Placed(mill, "Blades", new Vector3(8f, 4f, 9.5f)).AddComponent<AutoZRotation>().gameObject.AddComponent<MeshRenderer>().gameObject.SetActive(true);
			mill.SetActive(true);
			return;
		}
		GameObject ground = Placed(main.gameObject, "Ground", Vector3.zero);
		ground.AddComponent<MeshRenderer>().material = Textured("Ground", "_MainTex");
		ground.AddComponent<AMO_LightReceiver>();
		ground.layer = LayerMask.NameToLayer("Ground");	// the walkable ground, 100 across, walled at its edges: inside the area the NpcManager keeps in sectors (-60..60)
		ground.AddComponent<BoxCollider>().size = new Vector3(100f, 0f, 100f);
		ground.SetActive(true);
		Color[] lights = { new Color(0.8f, 0.7f, 0.5f, 1f), new Color(0.4f, 0.5f, 0.8f, 1f) };
		for (int i = 0; i < lights.Length; i++)
		{
			AMO_LightProbe probe = Placed(main.gameObject, "LightProbe" + i, new Vector3(i * 20f, 3f, 0f)).AddComponent<AMO_LightProbe>();
			probe.lightColor = lights[i];
			probe.radius = 20f;
			probe.innerRadius = 4f;
			probe.gameObject.SetActive(true);
		}
		GameObject props = Placed(main.gameObject, "Props", Vector3.zero);
		props.AddComponent<PlatformDependentStaticBatching>();
		GameObject torches = Placed(main.gameObject, "Torches", Vector3.zero);
		bool packed = name != "06_Arena" && name != "07_BossEvent";	// the trees and the banner, the scene item pack's: the arena and the boss event hold none
		for (int i = 0; i < 4; i++)
		{
			if (packed) Prop(Placed(props, "Tree" + i, new Vector3(i * 14f - 5f, 0f, 8f))).SetActive(true);
			Placed(torches, "Torch" + i, new Vector3(i * 14f - 5f, 1f, 6f)).AddComponent<ParticleSystem>().gameObject.SetActive(true);
		}
		if (packed)
		{
			GameObject flag = Placed(props, "Banner", new Vector3(0f, 0f, 6f));	// the camp's banner, waving, its cloth from the scene item pack
			SkinnedMeshRenderer cloth = flag.AddComponent<SkinnedMeshRenderer>();
			flag.AddComponent<Animation>();
			Set(flag.AddComponent<SceneItemSkinnedMeshSync>(), "m_resourceName", SceneItem + "Banner.FBX");
			Set(flag.AddComponent<SceneItemSkinnedMaterialSync>(), "m_materialName", SceneItem + "Materials/Banner.mat");
			Set(flag.AddComponent<BaseAnimSync>(), "m_resourceName", SceneItem + "Banner.FBX");
			BundleMaterialSupport support = flag.AddComponent<BundleMaterialSupport>();	// the banner's colours, the level's own
			Set(support, "m_targetRenderer", cloth);
			Set(support, "m_matName", "level_banner");
			flag.SetActive(true);
		}
		props.SetActive(true);
		torches.SetActive(true);
		MapObjectCulling culling = Placed(main.gameObject, "MapObjectCulling", Vector3.zero).AddComponent<MapObjectCulling>();
		Set(culling, "m_rendererRoots", new GameObject[] { props });
		Set(culling, "m_particleSystemRoots", new GameObject[] { torches });
		culling.gameObject.SetActive(true);
		GameObject glow = Placed(main.gameObject, "Glow", new Vector3(0f, 0.1f, 0f));
		glow.AddComponent<MeshRenderer>().sharedMaterial = Textured("Glow", "_01", "_02");
		glow.AddComponent<ShaderSupport_additive_2alpha>();
		glow.SetActive(true);
		GameObject effects = GameObject.Find("EffectManager");
		if (effects != null) Set(effects.AddComponent<AniEffectManager>(), "m_aniEffects_Paths", new string[] { Effect("Data/Common/Prefabs/Effect/Hit_0"), Effect("Data/Common/Prefabs/Effect/Hit_1") });
	}

	const string SceneItem = "Assets/Resources/Data/Common/Model/FBX_Model/Prop/";

	// A prop of the level: its model and material from the scene item pack.
	static GameObject Prop(GameObject go)
	{
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		Set(go.AddComponent<SceneItemMeshSync>(), "m_resourceName", SceneItem + "Tree.FBX");
		Set(go.AddComponent<SceneItemMaterialSync>(), "m_materialName", SceneItem + "Materials/Tree.mat");
		return go;
	}

	// A blank material with the textures named.
	static Material Textured(string name, params string[] slots)
	{
		Material material = new Material(Shader.Find("Diffuse")) { name = name };
		foreach (string slot in slots) material.SetTexture(slot, new Texture2D(1, 1));
		return material;
	}

	// The prefabs dressed from the packs: each job's body (and its shadow) and base arm from the PC pack, the shadow's material and the coins from the
	// shared pack, a level HUD's backing from its scene's UI pack (the sprite sheet given).
	static void Dressed(string sheet)
	{
		for (int job = 1; job <= 4; job++)
		{
			GameObject pc = Resources.Load("Data/Common/Prefabs/Char/PC/PC_" + job) as GameObject;
			if (pc.GetComponentsInChildren<ShadowSelector>(true).Length > 0) continue;
			GameObject shadow = Child(pc, "Shadow", typeof(Projector), true).gameObject;	// the shadow: a projector, or (at the option's Mid) a plate under the body
			shadow.AddComponent<ShadowSelector>();
			GameObject plate = Child(shadow, "Plate", typeof(MeshFilter), true).gameObject;
			plate.AddComponent<MeshRenderer>();
			plate.AddComponent<PlaneMeshMake>();
			Set(plate.AddComponent<SimpleShadow>(), "m_centerbone", pc.transform.Find("Model/" + Find_char_bone_names.Bone_String[(int)Bone_ID.ApproxBody_SPINE]));
			plate.AddComponent<ShadowMaterlSync>();
			if (job > s_packed.Length) continue;
			string[] p = s_packed[job - 1];
			if (pc.GetComponentsInChildren<SkinnedMeshRenderer>(true).Length == 0) Child(pc, "Body", typeof(SkinnedMeshRenderer), true);
			Set(pc.AddComponent<CharMeshSync>(), "m_resourceName", PcModels + p[0] + p[1] + ".FBX");
			Set(pc.AddComponent<CharMaterialSync>(), "m_materialName", PcModels + p[0] + "Materials/" + p[1] + "_Clothes000.mat");
			GameObject arm = Resources.Load("Data/Common/Prefabs/Char/Item/BaseArm_" + job) as GameObject;
			GameObject model = Child(arm, "Model", typeof(MeshFilter), true).gameObject;
			model.AddComponent<MeshRenderer>();
			Set(model.AddComponent<ItemMeshSync>(), "m_resourceName", PcModels + p[2] + p[3] + ".FBX");
			Set(model.AddComponent<ItemMaterialSync>(), "m_materialName", PcModels + p[2] + "Materials/" + p[4] + ".mat");
			if (arm.GetComponent<Weapon>() is WeaponExt ext) Set(ext, "m_weaponMatName", p[4]);	// a gun's or a staff's arm keeps its own
		}
		for (int i = 1; i <= 3; i++)	// a coin's model and material, shared by every level
		{
			GameObject coin = Resources.Load("Data/Common/Prefabs/Drop/Coin" + i) as GameObject;
			if (coin == null || coin.GetComponent<ShareMeshSync>() != null) continue;
			coin.AddComponent<MeshFilter>();
			if (coin.renderer == null) coin.AddComponent<MeshRenderer>();
			Set(coin.AddComponent<ShareMeshSync>(), "m_resourceName", "Assets/Resources/Data/Common/Model/FBX_Model/Item/Coin.FBX");
			Set(coin.AddComponent<ShareMaterialSync>(), "m_materialName", "Assets/Resources/Data/Common/Model/FBX_Model/Item/Materials/Coin.mat");
		}
		InfoPanelController info = Object.FindObjectOfType<InfoPanelController>();	// the level HUD's backing
		if (info != null && info.transform.Find("Back") == null)
		{
			GameObject back = Child(info.gameObject, "Back", typeof(SimpleSprite), false).gameObject;
			if (back.renderer == null) back.AddComponent<MeshRenderer>();
			back.renderer.sharedMaterial = null;
			Set(back.AddComponent<UICustomMaterialSync>(), "m_materialName", "Assets/Resources/Textures/UI/" + sheet + ".mat");
		}
	}
}
