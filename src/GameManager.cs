/*
 * Holds run-wide state in static fields that survive scene reloads: lives, bullet capacity,
 * difficulty numbers, money and level. It also exposes a cached UIManager so that changes can
 * refresh the interface.
 */
using UnityEngine;

public static class GameManager {
    public static int playerLifes = 4;
    public static int playerLifesCap = 4;
    public static int bulletCap = 3;
    public static int enemyPorcentage = 20;
    public static int envirotraps = 10;
    public static int money = 0;
    public static int currentLevel = 1;
    public static bool doublejump = false;
    public static bool weaponUpgrade = false;

    static UIManager _ui;
    public static UIManager UI {
        get {
            // The cache is refilled whenever it reads as null, which is also the case after the
            // UIManager it held is destroyed on a scene load.
            if (_ui == null) {
                _ui = GameObject.FindObjectOfType<UIManager>();
            }
            return _ui;
        }
    }

    public static void IncreaseLife(bool increaseCap, int amount) {
        playerLifes += amount;
        if (increaseCap) { playerLifesCap += amount; }
        UI.ChangeHearts();
    }

    public static void IncreaseBullet(int amount) {
        bulletCap += amount;
        UI.ChangeBullets();
    }

    public static bool IsGameOver() {
        return playerLifes <= 0;
    }

    public static void WonMoney(int enemy, Vector3 pos) {
        int amount = 0;
        if(enemy == 0) {
            // Int Random.Range leaves out the upper bound, so a value of 0 pays 1 to 4 coins and
            // any other value pays 1 to 7.
            amount = Random.Range(1, 5);
        }
        else {
            amount = Random.Range(1, 8);
        }
        money += amount;

        UI.SetScore(pos, amount);
    }

    public static void NextLevelDificult() {
        // From 20 the new chance lands between 20 and 34, so it never goes down, while traps rise
        // by exactly 10 per level.
        enemyPorcentage = Random.Range(enemyPorcentage, enemyPorcentage + 15);
        envirotraps += 10;
        currentLevel += 1;
    }

    /// <summary>
    /// Puts back the same values the fields start with.
    /// </summary>
    public static void StartOver() {
        playerLifes = 4;
        playerLifesCap = 4;
        bulletCap = 3;
        enemyPorcentage = 20;
        envirotraps = 10;
        money = 0;
        currentLevel = 1;
        doublejump = false;
        weaponUpgrade = false;
    }
}
