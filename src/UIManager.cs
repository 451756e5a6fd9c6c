/*
 * Draws the HUD. It shows hearts and bullet icons from GameManager and PlayerShoot, a level
 * caption for two seconds, and a floating money amount where an enemy died. GameManager calls
 * ChangeHearts, ChangeBullets and SetScore whenever those values change.
 */
using UnityEngine;
using UnityEngine.UI;
using matnesis.TeaTime;

public class UIManager : MonoBehaviour {
    public Text moneyText;
    public Text lvlText;
    public Sprite heartFull;
    public Sprite heartEmpty;
    public Sprite bulletFull;
    public Sprite bulletEmpty;
    public Image[] hearts;
    public Image[] bullets;

    PlayerShoot shoot;

    void Start () {
        // The PlayerShoot must be found before ChangeBullets runs, because that method reads its
        // spentBullets.
        shoot = FindObjectOfType<PlayerShoot>();
        ChangeBullets();
        ChangeHearts();

        this.tt("ShowLevel").Add(() => { lvlText.text = "Level 1 - " + GameManager.currentLevel; })
        .Add(2f, () => { lvlText.text = string.Empty; }).Immutable();
    }

    // Method to change the appearence of the healths in the UI
    public void ChangeHearts() {
        // With 2 lives and 4 heart images, the first two show full and the other two show empty.
        // Lives beyond the array length are not drawn.
        for(int i = 0; i < hearts.Length; i++) {
            if(i < GameManager.playerLifes) {
                hearts[i].sprite = heartFull;
            }
            else {
                hearts[i].sprite = heartEmpty;
            }
        }
    }

    // Method to change the appearence of the bullets in the UI
    public void ChangeBullets() {
        for (int i = 0; i < bullets.Length; i++) {
            // Full icons are the remaining shots. With a cap of 3 and 1 spent, icons 0 and 1 are
            // full.
            if (i < (GameManager.bulletCap - shoot.spentBullets)) {
                bullets[i].sprite = bulletFull;
            }
            else {
                bullets[i].sprite = bulletEmpty;
            }
        }
    }

    // Method to show the score on the UI
    public void SetScore(Vector3 pos, int amount) {
        this.tt("PositionText").Add(() => {
            // The screen point from WorldToScreenPoint is used directly as the anchored position,
            // so the text lands near the enemy only if the anchor is at the screen's lower left
            // corner. The amount is cleared after two seconds.
            Vector3 diferPos = Camera.main.WorldToScreenPoint(pos);
            moneyText.GetComponent<RectTransform>().anchoredPosition = new Vector2(diferPos.x, diferPos.y);
            moneyText.text = "+" + amount;
        })
        .Add(2.0f, () => { moneyText.text = string.Empty; });
    }
}
