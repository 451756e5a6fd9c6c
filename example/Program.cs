// The example plays Unity's part: it builds scene 0, runs the frames on the engine stand-in's
// driver, feeds in the keys a player presses and prints what the screen shows.
// Usage: dotnet run --project example -- SEED < INPUT, a line of input being a number of frames
// and the keys held during them (left, right, jump, fire).
using System;
using System.Linq;
using UnityEngine;

public static class Program {
	static readonly string[] keys = { "left", "right", "jump", "fire" };
	static int frame;
	static LevelGenerator mapped;

	public static void Main(string[] args) {
		Begin(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
		string line;
		while ((line = Console.ReadLine()) != null) { Play(line); }
	}

	// Seeds Random, builds scene 0 and runs its first frame.
	public static void Begin(int seed) {
		UnityEngine.Random.InitState(seed);
		Engine.scenes[0] = Scene.Build;
		Engine.Load(0);
		frame = 0;
		Step();
	}

	// Holds the line's keys for its frames: jump and fire go down on the first frame and up after the last.
	public static void Play(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0 || words.Skip(1).Any(w => !keys.Contains(w))) {
			Console.WriteLine($"cannot read \"{line}\": give a number of frames, then any of left, right, jump, fire");
			return;
		}
		Input.SetAxis(Buttons.MoveH, (words.Contains("right") ? 1 : 0) - (words.Contains("left") ? 1 : 0));
		if (words.Contains("jump")) { Input.Press(Buttons.Jump); }
		if (words.Contains("fire")) { Input.Press(Buttons.Shoot); }
		for (int i = 0; i < frames; i++) { Step(); }
		if (words.Contains("jump")) { Input.Release(Buttons.Jump); }
		if (words.Contains("fire")) { Input.Release(Buttons.Shoot); }
		Console.WriteLine(Status());
	}

	static void Step() {
		Engine.Frame();
		frame++;
		LevelGenerator level = UnityEngine.Object.FindObjectOfType<LevelGenerator>();
		if (level != mapped && level.tiles != null) {
			mapped = level;
			Console.WriteLine("map " + Map(level));
		}
	}

	// S start, G ground, W water (w while hidden), E end; then + prop, e walking enemy, f flower, t trampoline.
	public static string Map(LevelGenerator level) {
		return string.Join(" ", level.tiles.Select((tile, i) => {
			string mark = i == 0 ? "S" : i == level.tiles.Count - 1 ? "E" : tile.layer == LayerMask.NameToLayer(Layers.Water) ? (tile.GetComponent<MeshRenderer>().enabled ? "W" : "w") : "G";
			for (int c = 0; c < tile.transform.childCount; c++) {
				GameObject child = tile.transform.GetChild(c).gameObject;
				mark += child.tag == Tags.Impulse ? "t" : child.GetComponent<FlowyBehaviour>() != null ? "f" : child.GetComponent<EnemyBehaviour>() != null ? "e" : child.tag == Tags.Final ? "" : "+";
			}
			return mark;
		}));
	}

	public static string Status() {
		UIManager ui = UnityEngine.Object.FindObjectOfType<UIManager>();
		return $"frame {frame} level {GameManager.currentLevel} lives {GameManager.playerLifes}/{GameManager.playerLifesCap}"
			+ $" hearts {ui.hearts.Count(h => h.sprite == ui.heartFull)} ammo {ui.bullets.Count(b => b.sprite == ui.bulletFull)} money {GameManager.money}"
			+ $" banner \"{ui.lvlText.text}\" coin \"{ui.moneyText.text}\" player {GameObject.FindGameObjectWithTag(Tags.Player).transform.position}"
			+ $" camera {Camera.main.transform.position} enemies {UnityEngine.Object.FindObjectsOfType<EnemyBehaviour>().Length}";
	}
}
