// The example plays Unity's part. This file builds scene 0 as the game's scene would hold it: the
// objects, their components and inspector values. Art is a blank placeholder.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prefab takes each of these out of Engine.scene as it is made, so Load never marks them destroyed
/// and every reload reuses them.
/// </summary>
public static class Scene {
	// Prefabs are assets: made once, out of the scene, run only as the copies Instantiate makes.
	static readonly GameObject tile = Prefab(Part("Tile", Layers.Ground, new Vector3(4, 1, 8), new Vector3(0, 2.5f, 0)));
	/// <summary>
	/// A trigger, which PushOut skips, so nothing rests on it.
	/// </summary>
	static readonly GameObject water = Prefab(Water());
	/// <summary>
	/// Map marks a tile child with this tag as t.
	/// </summary>
	static readonly GameObject trampoline = Prefab(Part("Trampoline", Layers.Ground, new Vector3(4, 1, 4), default, false, Tags.Impulse));
	// A low pad on the end tile that the player's feet walk into.
	static readonly GameObject final = Prefab(Place(Part("Final", "Default", new Vector3(4, 0.5f, 2), default, true, Tags.Final), 3.25f, 0));
	/// <summary>
	/// No collider or script, so Map marks them +.
	/// </summary>
	static readonly GameObject[] props = { Prefab(Place(new GameObject("Rock"), 3, 2)), Prefab(Place(new GameObject("Bush"), 3, -2)) };
	static readonly GameObject flowerBullet = Prefab(FlowerBullet());
	static readonly GameObject[] enemies = { Prefab(Walker()), Prefab(Flower()) };
	static readonly GameObject bullet = Prefab(Bullet());
	/// <summary>
	/// Told apart only by identity: Status counts the images whose sprite is the full one.
	/// </summary>
	static readonly Sprite heartFull = new Sprite(), heartEmpty = new Sprite(), bulletFull = new Sprite(), bulletEmpty = new Sprite();

	public static void Build() {
		// SideScroll changes only x, so the camera stays 1 up and 15 back.
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 1, -15);
		camera.AddComponent<Camera>();
		camera.AddComponent<SideScroll>();
		camera.AddComponent<CameraShake>();

		// World comes before the player: the level puts the player on its start tile before
		// PlayerActor records where it stands.
		GameObject world = new GameObject("World");
		// Colliders under World with no Rigidbody nearer get this body as attachedRigidbody:
		// physics never moves them, PushOut treats them as solid, and they never report touching
		// each other.
		world.AddComponent<Rigidbody>().isKinematic = true;
		LevelGenerator level = world.AddComponent<LevelGenerator>();
		level.ground = tile;
		level.initialGround = tile;
		level.water = water;
		level.trampoline = trampoline;
		level.finalObj = final;
		level.groundObj = props;
		level.enemiesObj = enemies;

		Player();
		UI();
	}

	/// <summary>
	/// Out of Engine.scene the root gets no Start or frame calls and finders skip it; its
	/// Instantiate copies join the scene.
	/// </summary>
	static GameObject Prefab(GameObject root) {
		Engine.Asset(root);
		return root;
	}

	static GameObject Part(string name, string layer, Vector3 size, Vector3 center = default, bool trigger = false, string tag = "Untagged") {
		GameObject part = new GameObject(name) { layer = LayerMask.NameToLayer(layer), tag = tag };
		BoxCollider box = part.AddComponent<BoxCollider>();
		box.size = size;
		box.center = center;
		box.isTrigger = trigger;
		return part;
	}

	// Places a part inside a tile: tiles turn 90 degrees, so local z runs along the level.
	static GameObject Place(GameObject part, float y, float z, Transform parent = null) {
		part.transform.parent = parent;
		part.transform.localPosition = new Vector3(0, y, z);
		return part;
	}

	static GameObject Water() {
		// Map reads this renderer's enabled flag to write W or w.
		GameObject water = Part("Water", Layers.Water, new Vector3(4, 1, 8), new Vector3(0, 1, 0), true);
		water.AddComponent<MeshRenderer>();
		return water;
	}

	static GameObject Walker() {
		GameObject walker = Place(Part("Enemy", Layers.Enemy, Vector3.one), 3.5f, 0);
		// Not kinematic, so it falls and PushOut rests it on solid boxes.
		walker.AddComponent<Rigidbody>();
		EnemyBehaviour behaviour = walker.AddComponent<EnemyBehaviour>();
		behaviour.moveSpeed = 2;
		behaviour.lifeAttempts = 2;
		behaviour.detectionDistance = 6;
		Place(new GameObject("Body"), 0, 0, walker.transform).AddComponent<SkinnedMeshRenderer>();
		return walker;
	}

	// The turret fires toward the level's start.
	static GameObject Flower() {
		// No Rigidbody of its own; Map tests FlowyBehaviour before EnemyBehaviour, so it shows as
		// f, not e.
		GameObject flower = Place(Part("flower", Layers.Enemy, new Vector3(1, 2, 1)), 4, 0);
		flower.AddComponent<Animator>();
		FlowyBehaviour turret = flower.AddComponent<FlowyBehaviour>();
		turret.bullet = flowerBullet;
		turret.shootPlace = Place(new GameObject("shootPlace"), 1, 0, flower.transform).transform;
		turret.shootPlace.localRotation = Quaternion.Euler(0, 180, 0);
		turret.maxBulletCap = 4;
		turret.inBetweenDelay = 2;
		flower.AddComponent<EnemyBehaviour>();
		return flower;
	}

	static GameObject FlowerBullet() {
		GameObject shot = Part("FlowerBullet", "Default", Vector3.one * 0.3f);
		shot.AddComponent<Rigidbody>().isKinematic = true;
		shot.AddComponent<FloweyBullets>();
		return shot;
	}

	static GameObject Bullet() {
		GameObject shot = Part("Bullet", Layers.Bullet, Vector3.one * 0.3f);
		Rigidbody body = shot.AddComponent<Rigidbody>();
		body.useGravity = false;
		// Instantiate copies velocity, so each shot starts at 15 a second along +x, 0.3 per fixed
		// step, without gravity.
		body.velocity = Vector3.right * 15;
		return shot;
	}

	static void Player() {
		GameObject player = Part("Player", Layers.Player, new Vector3(1, 2, 1));
		player.tag = Tags.Player;
		// This turns local forward into +x, so shotgunHole at z 0.9 sits ahead of the player along
		// the level.
		player.transform.localRotation = Quaternion.Euler(0, 90, 0);
		player.AddComponent<Rigidbody>();
		player.AddComponent<Animator>();
		player.AddComponent<PlayerMovement>().movementSpeed = 8;
		player.AddComponent<PlayerActor>().whatIsGround = LayerMask.GetMask(Layers.Ground);
		PlayerShoot shoot = player.AddComponent<PlayerShoot>();
		shoot.bullet = bullet;
		shoot.shotgunHole = Place(new GameObject("shotgunHole"), 0.3f, 0.9f, player.transform).transform;
		// The player's box is 2 high about its centre, so y -1 is its bottom edge.
		Place(new GameObject("GroundChecker"), -1, 0, player.transform);
		// It shares the player's Rigidbody, so PushOut moves it with the player and it never
		// reports touching the player's box.
		Place(Part("HitZone", Layers.Player, Vector3.one * 0.5f), 0.5f, 0, player.transform);
		Place(new GameObject("Body"), 0, 0, player.transform).AddComponent<SkinnedMeshRenderer>();
		Place(new GameObject("Gun"), 0.3f, 0.5f, player.transform).AddComponent<MeshRenderer>();
	}

	static void UI() {
		UIManager ui = new GameObject("UI").AddComponent<UIManager>();
		ui.heartFull = heartFull;
		ui.heartEmpty = heartEmpty;
		ui.bulletFull = bulletFull;
		ui.bulletEmpty = bulletEmpty;
		// Status counts these four hearts and five ammo images.
		ui.hearts = new Image[4];
		ui.bullets = new Image[5];
		for (int i = 0; i < ui.hearts.Length; i++) { ui.hearts[i] = Place(new GameObject("Heart"), 0, 0, ui.transform).AddComponent<Image>(); }
		for (int i = 0; i < ui.bullets.Length; i++) { ui.bullets[i] = Place(new GameObject("Ammo"), 0, 0, ui.transform).AddComponent<Image>(); }
		ui.moneyText = Place(new GameObject("Money"), 0, 0, ui.transform).AddComponent<Text>();
		ui.moneyText.gameObject.AddComponent<RectTransform>();
		ui.lvlText = Place(new GameObject("Level"), 0, 0, ui.transform).AddComponent<Text>();
	}
}
