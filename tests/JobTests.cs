/*
 * Plays whole game sessions against the shared engine scene: Begin resets the static GameManager
 * values and starts a seeded level through Program, Play passes an input line to Program, and the
 * lookups below fetch live scene objects on each use. Because GameManager values are static, each
 * test either calls Begin or first sets the fields it reads. Assertions check positions,
 * velocities, animator parameters, UI icons and text, and GameManager counters after runs of
 * frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in holds one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, through the example's scene and the engine's frames, then the
// rules the jobs rest on.
public class JobTests {
	// A new game on a level made with these chances of water and enemies.
	static void Begin(int seed, int water = -1, int enemies = 0) {
		// StartOver must come first, or its reset would overwrite the two chances set next; the
		// GameManager test shows it restores envirotraps to 10 and enemyPorcentage to 20.
		GameManager.StartOver();
		GameManager.envirotraps = water;
		GameManager.enemyPorcentage = enemies;
		Program.Begin(seed);
	}

	static void Play(string line) { Program.Play(line); }
	/// <summary>
	/// Each lookup runs again on every use, so it finds the objects of a newly loaded level; the
	/// reload tests assert that Level changes.
	/// </summary>
	static GameObject Player => GameObject.FindGameObjectWithTag(Tags.Player);
	static UIManager UI => UnityEngine.Object.FindObjectOfType<UIManager>();
	static LevelGenerator Level => UnityEngine.Object.FindObjectOfType<LevelGenerator>();
	/// <summary>
	/// First throws when no enemy has a positive moveSpeed, so the tests using Walker begin with
	/// enemies at 100.
	/// </summary>
	static EnemyBehaviour Walker => UnityEngine.Object.FindObjectsOfType<EnemyBehaviour>().First(e => e.moveSpeed > 0);
	/// <summary>
	/// Single throws unless exactly one flower exists; the tests using it rely on seed 11 with
	/// enemies at 10.
	/// </summary>
	static FlowyBehaviour Flower => UnityEngine.Object.FindObjectsOfType<FlowyBehaviour>().Single();
	/// <summary>
	/// Counts the icons showing the full sprite, which is how many hearts or bullets the UI shows
	/// as filled.
	/// </summary>
	static int Full(UnityEngine.UI.Image[] icons, Sprite full) => icons.Count(i => i.sprite == full);

	static void PutPlayer(Component near, float dx) {
		Player.transform.position = new Vector3(near.transform.position.x + dx, 1, 0);
	}

	// The player runs into an enemy from its left, then steps back.
	static void Touch(Component enemy) {
		// At -0.9 the player is close enough to touch the enemy from its left; moving back to -5
		// ends the contact before the next Touch.
		PutPlayer(enemy, -0.9f);
		Play("2");
		PutPlayer(enemy, -5);
		Play("2");
	}

	[Fact]
	public void LevelGenerationLaysTilesEightApartBetweenStartAndEnd() {
		Begin(7, 50, 50);
		var tiles = Level.tiles;
		string[] map = Program.Map(Level).Split(' ');
		float start = tiles[0].transform.position.x;
		Assert.Equal(26, tiles.Count);
		Assert.InRange(start, -10, -1);
		// Each tile sits 8 units past the one before; a start of -5 would put tile 25 at -5 + 8 *
		// 25 = 195.
		Assert.All(Enumerable.Range(0, 26), i => Assert.Equal(start + 8 * i, tiles[i].transform.position.x, 3));
		Assert.Equal("Final(Clone)", tiles[25].transform.GetChild(0).gameObject.name);
		// Vectors are compared as strings, which round their components, rather than as exact
		// floats.
		Assert.Equal(new Vector3(start, 1, 0).ToString(), Player.transform.position.ToString());
		Assert.Equal("S", map[0]);
		Assert.Contains(map, m => m[0] == 'w');
		Assert.Contains(map, m => m.Contains('e') || m.Contains('f'));
		for (int i = 1; i < 25; i++) {
			// Two neighbouring water tiles must be exactly "Wt" followed by a tile starting with
			// 'W', and that pattern must appear only where both tiles are water.
			bool pair = char.ToUpper(map[i][0]) == 'W' && char.ToUpper(map[i + 1][0]) == 'W';
			Assert.Equal(pair, map[i] == "Wt" && map[i + 1][0] == 'W');
		}
	}

	[Fact]
	public void RunningFollowsTheAxisTurnsThePlayerAndForwardDropsLeft() {
		Begin(1);
		Rigidbody body = Player.GetComponent<Rigidbody>();
		Play("10 right");
		Assert.Equal(8, body.velocity.x, 3);
		Play("2 left");
		Assert.Equal(-8, body.velocity.x, 3);
		// Turning left flips the player by setting localScale.z to -1.
		Assert.Equal(-1, Player.transform.localScale.z);
		Assert.False(Player.GetComponent<PlayerActor>().facingRight);
		// With forward set, holding left no longer moves the player, so the velocity stays at 0.
		Player.GetComponent<PlayerMovement>().forward = true;
		Play("2 left");
		Assert.Equal(0, body.velocity.x, 3);
	}

	[Fact]
	public void AJumpIsSpentInTheAirAndComesBackOnTheGround() {
		Begin(1);
		PlayerActor actor = Player.GetComponent<PlayerActor>();
		Animator anim = Player.GetComponent<Animator>();
		Play("1 jump");
		Play("10");
		Assert.True(Player.transform.position.y > 1.5f);
		Assert.Equal(1, actor.jumpsWasted);
		Assert.False(anim.GetBool("Grounded"));
		Assert.Equal(1, anim.GetFloat("Move"));
		Play("1 jump");
		Play("3");
		// A second press in the air must not launch the player again at full upward speed.
		Assert.True(Player.GetComponent<Rigidbody>().velocity.y < 6);
		Play("100");
		Assert.Equal(0, actor.jumpsWasted);
		Assert.True(anim.GetBool("Grounded"));
		// A frame without a fixed step comes before the press is used.
		Play("1 jump");
		Engine.Frame(false);
		Play("10");
		Assert.True(Player.transform.position.y > 1.5f);
	}

	[Fact]
	public void TheTrampolineSquashesBackAndIsLogged() {
		// Water at 100 gives tile 1 a trampoline as its first child.
		Begin(1, 100);
		Transform trampoline = Level.tiles[1].transform.GetChild(0);
		// Console output goes to a StringWriter only for the 30 frames, and stdout is restored
		// before the assertions.
		TextWriter stdout = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		Player.transform.position = trampoline.position + Vector3.up * 2;
		Play("30");
		Console.SetOut(stdout);
		Assert.Contains("Trampoline(Clone)", log.ToString());
		Assert.True(trampoline.localScale.y > 0.3f);
		// Moving the player back to tile 0 leaves the trampoline alone so it can settle at a y
		// scale of 0.1.
		PutPlayer(Level.tiles[0].transform, 0);
		Play("100");
		Assert.Equal(0.1f, trampoline.localScale.y, 3);
	}

	[Fact]
	public void FallingIntoWaterCostsALifeAndTakesPlayerAndCameraBack() {
		Begin(1, 100);
		Vector3 start = Player.transform.position;
		Play("40 right");
		Play("40");
		// A new game starts with 4 lives, so one fall leaves 3.
		Assert.Equal(3, GameManager.playerLifes);
		Assert.Equal(3, Full(UI.hearts, UI.heartFull));
		Assert.Equal(start.x, Player.transform.position.x, 3);
		Assert.Equal(start.x, Camera.main.transform.position.x, 3);
	}

	[Fact]
	public void TheFinalTriggerDropsTheWorldAndLoadsTheNextLevel() {
		Begin(1);
		LevelGenerator first = Level;
		PutPlayer(first.tiles[25].transform, -3);
		Play("20 right");
		Play("45");
		Assert.NotEqual(1, Camera.main.transform.position.y);
		Assert.False(GameObject.Find("World").GetComponent<Rigidbody>().isKinematic);
		Play("150");
		Assert.True(Player.GetComponent<Rigidbody>().isKinematic);
		Play("150");
		Assert.NotSame(first, Level);
		Assert.Equal(2, GameManager.currentLevel);
		// NextLevelDificult adds 10 to envirotraps, and Begin set it to -1, so the next level has
		// -1 + 10 = 9.
		Assert.Equal(9, GameManager.envirotraps);
		Assert.Equal("Level 1 - 2", UI.lvlText.text);
	}

	[Fact]
	public void ALifeLostBlinksAndTheLastOneStartsANewGame() {
		Begin(1);
		PlayerActor actor = Player.GetComponent<PlayerActor>();
		// The first hit starts the blink, shown by the hidden renderer; the second hit lands
		// during the blink and costs nothing, so lives stay at 3.
		actor.TakePlayerLife();
		Play("5");
		Assert.False(Player.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
		actor.TakePlayerLife();
		Assert.Equal(3, GameManager.playerLifes);
		Assert.Equal(3, Full(UI.hearts, UI.heartFull));
		Play("60");
		Assert.True(Player.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
		LevelGenerator first = Level;
		// Losing the last life on level 3 must start a new game: level 1, envirotraps back to 10,
		// and 4 full hearts.
		GameManager.playerLifes = 1;
		GameManager.currentLevel = 3;
		actor.TakePlayerLife();
		Play("360");
		Assert.NotSame(first, Level);
		Assert.Equal(1, GameManager.currentLevel);
		Assert.Equal(10, GameManager.envirotraps);
		Assert.Equal(4, Full(UI.hearts, UI.heartFull));
	}

	[Fact]
	public void ShotsAreCappedAndRefillAfterTheButtonIsReleased() {
		Begin(1);
		PlayerShoot shoot = Player.GetComponent<PlayerShoot>();
		Play("1 fire");
		Assert.NotNull(GameObject.Find("Bullet(Clone)"));
		// The bullet cap starts at 3, so one shot leaves 2 full icons.
		Assert.Equal(2, Full(UI.bullets, UI.bulletFull));
		Play("1 fire");
		Play("1 fire");
		Play("1 fire");
		// Three more presses still leave only 3 bullets spent, because the fourth press is
		// refused.
		Assert.Equal(3, shoot.spentBullets);
		Assert.Equal(0, Full(UI.bullets, UI.bulletFull));
		Play("130");
		Assert.Equal(0, shoot.spentBullets);
		Assert.Equal(3, Full(UI.bullets, UI.bulletFull));
		// A new shot puts off the refill until rechargeDelay after its own release.
		Play("1 fire");
		Play("60");
		Play("1 fire");
		Play("100");
		// The second release came 60 frames after the first, so 100 frames later the refill has
		// not happened yet; 30 more frames make 130, the same wait as above.
		Assert.Equal(2, shoot.spentBullets);
		Play("30");
		Assert.Equal(0, shoot.spentBullets);
	}

	[Fact]
	public void AWalkingEnemyChasesThePlayerOnceNearAndKeepsOn() {
		Begin(1, -1, 100);
		EnemyBehaviour enemy = Walker;
		// At 30 units away the enemy does not notice the player, but at 4 units it does; its
		// negative x velocity means it runs left toward the player.
		PutPlayer(enemy, -30);
		Play("20");
		Assert.False(enemy.playerDetected);
		PutPlayer(enemy, -4);
		Play("20");
		Assert.True(enemy.playerDetected);
		Assert.True(enemy.GetComponent<Rigidbody>().velocity.x < 0);
		// Once detected, the enemy stays detected even after the player moves far away.
		PutPlayer(enemy, -30);
		Play("20");
		Assert.True(enemy.playerDetected);
	}

	[Fact]
	public void AnEnemyHitBlinksThenDisappearsAndPaysCoins() {
		Begin(1, -1, 100);
		EnemyBehaviour enemy = Walker;
		Touch(enemy);
		Assert.Equal(1, enemy.lifeAttempts);
		Assert.False(enemy.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
		// A second touch during the blink costs no life attempt; only after the 60 frames does the
		// third touch remove the enemy.
		Touch(enemy);
		Assert.Equal(1, enemy.lifeAttempts);
		Play("60");
		Touch(enemy);
		Assert.False(enemy.gameObject.activeSelf);
		// A walking enemy pays 1 to 7 coins, and the coin text shows that amount until it clears.
		Assert.InRange(GameManager.money, 1, 7);
		Assert.Equal("+" + GameManager.money, UI.moneyText.text);
		Play("100");
		Assert.Equal("", UI.moneyText.text);
	}

	[Fact]
	public void FlowersPayFromTheSmallerRange() {
		Begin(3, -1, 100);
		// With 99 lives, touching every flower cannot end the game and reset the money.
		GameManager.playerLifes = 99;
		foreach (FlowyBehaviour flower in UnityEngine.Object.FindObjectsOfType<FlowyBehaviour>()) {
			int before = GameManager.money;
			Touch(flower);
			Assert.InRange(GameManager.money - before, 1, 4);
		}
	}

	[Fact]
	public void AFlowerFiresOneBurstOfItsDrawnSizeWhileThePlayerIsNear() {
		Begin(11, -1, 10);
		FlowyBehaviour flower = Flower;
		Animator anim = flower.GetComponent<Animator>();
		Play("120");
		// With the player left at the start, the flower stays idle for 120 frames.
		Assert.False(anim.GetBool("Shooting"));
		// With this seed the first draw is 3 and the next ones would give fewer.
		UnityEngine.Random.InitState(8);
		PutPlayer(flower, -12);
		for (int i = 0; i < 150 && !anim.GetBool("Shooting"); i++) { Play("1"); }
		int frames = 0;
		for (; anim.GetBool("Shooting") && frames < 100; frames++) { Play("1"); }
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<FloweyBullets>().Length);
		// A burst of 3 keeps Shooting set for 45 to 47 frames.
		Assert.InRange(frames, 45, 47);
	}

	[Fact]
	public void FlowerBulletsFlyAtThePlayerAndABurstTakesOneLife() {
		Begin(11, -1, 10);
		UnityEngine.Random.InitState(8);
		PutPlayer(Flower, -12);
		for (int i = 0; i < 200 && UnityEngine.Object.FindObjectOfType<FloweyBullets>() == null; i++) { Play("1"); }
		Transform bullet = UnityEngine.Object.FindObjectOfType<FloweyBullets>().transform;
		float x = bullet.position.x;
		Play("30");
		// A flower's bullet moves left toward the player and flies at the height of the player's
		// HitZone.
		Assert.True(bullet.position.x < x);
		Assert.Equal(Player.transform.FindChild("HitZone").position.y, bullet.position.y, 3);
		// Lives start at 4, so the loop waits for the first hit, then 40 more frames confirm that
		// the rest of the burst takes no further life.
		for (int i = 0; i < 200 && GameManager.playerLifes == 4; i++) { Play("1"); }
		Play("40");
		Assert.Equal(3, GameManager.playerLifes);
		Assert.False(bullet.gameObject.activeSelf);
		// Behind the flower, its bullets fly off and vanish after 5 s.
		Begin(11, -1, 10);
		PutPlayer(Flower, 5);
		for (int i = 0; i < 200 && UnityEngine.Object.FindObjectOfType<FloweyBullets>() == null; i++) { Play("1"); }
		bullet = UnityEngine.Object.FindObjectOfType<FloweyBullets>().transform;
		Play("240");
		Assert.True(bullet.gameObject.activeSelf);
		Play("20");
		Assert.False(bullet.gameObject.activeSelf);
	}

	[Fact]
	public void TheUIShowsLivesAmmoTheBannerAndTheCoins() {
		Begin(1);
		Assert.Equal("Level 1 - 1", UI.lvlText.text);
		Assert.Equal(4, Full(UI.hearts, UI.heartFull));
		Assert.Equal(3, Full(UI.bullets, UI.bulletFull));
		Play("100");
		Assert.Equal("", UI.lvlText.text);
		Vector3 spot = new Vector3(3, 2, 0);
		UI.SetScore(spot, 5);
		Play("1");
		Assert.Equal("+5", UI.moneyText.text);
		// The coin text is placed at the screen x that Camera.WorldToScreenPoint gives for the
		// world spot passed to SetScore.
		Assert.Equal(Camera.main.WorldToScreenPoint(spot).x, UI.moneyText.GetComponent<RectTransform>().anchoredPosition.x);
		Play("100");
		Assert.Equal("", UI.moneyText.text);
	}

	[Fact]
	public void GameManagerCallsChangeTheValuesAndRedrawTheUI() {
		Begin(1);
		// 4 lives minus 2 leaves 2 full hearts; raising the cap to 5 and adding 1 life gives 3.
		GameManager.IncreaseLife(false, -2);
		Assert.Equal(2, Full(UI.hearts, UI.heartFull));
		GameManager.IncreaseLife(true, 1);
		Assert.Equal(5, GameManager.playerLifesCap);
		Assert.Equal(3, Full(UI.hearts, UI.heartFull));
		GameManager.IncreaseBullet(1);
		Assert.Equal(4, Full(UI.bullets, UI.bulletFull));
		GameManager.WonMoney(1, Vector3.zero);
		Assert.InRange(GameManager.money, 1, 7);
		GameManager.NextLevelDificult();
		GameManager.StartOver();
		// StartOver undoes the changes to lives, the caps, money and level, including those made
		// by NextLevelDificult.
		Assert.Equal((4, 4, 3, 20, 10, 0, 1), (GameManager.playerLifes, GameManager.playerLifesCap, GameManager.bulletCap,
			GameManager.enemyPorcentage, GameManager.envirotraps, GameManager.money, GameManager.currentLevel));
	}

	[Fact]
	public void NextLevelRaisesTheLevelAndBothChances() {
		GameManager.currentLevel = 1;
		GameManager.envirotraps = 10;
		GameManager.enemyPorcentage = 20;
		GameManager.NextLevelDificult();
		Assert.Equal(2, GameManager.currentLevel);
		// The level goes up by 1 and envirotraps doubles here from 10 to 20, while enemyPorcentage
		// may rise by up to 14.
		Assert.Equal(20, GameManager.envirotraps);
		Assert.InRange(GameManager.enemyPorcentage, 20, 34);
	}

	[Fact]
	public void TheGameIsOverAtNoLives() {
		GameManager.playerLifes = 1;
		Assert.False(GameManager.IsGameOver());
		GameManager.playerLifes = 0;
		Assert.True(GameManager.IsGameOver());
	}

	[Fact]
	public void TheCameraFollowsThePlayerAndSettlesAfterAShake() {
		Begin(1);
		Play("30 right");
		Play("2");
		Transform camera = Camera.main.transform;
		Assert.Equal(Player.transform.position.x, camera.position.x, 3);
		Vector3 rest = camera.position;
		camera.GetComponent<CameraShake>().Shake();
		Play("5");
		// Shake moves the camera off its resting y, and after 30 frames it is back exactly at the
		// resting position.
		Assert.NotEqual(rest.y, camera.position.y);
		Play("30");
		Assert.Equal(rest.ToString(), camera.position.ToString());
	}
}
